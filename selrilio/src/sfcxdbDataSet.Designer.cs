#pragma warning disable 1591

namespace selrilio {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("sfcxdbDataSet")]
    public partial class sfcxdbDataSet : global::System.Data.DataSet {
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class CustomerRow : global::System.Data.DataRow {
            private CustomerDataTable tableCustomer;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal CustomerRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableCustomer = ((CustomerDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string id {
                get {
                    return ((string)(this[this.tableCustomer.idColumn]));
                }
                set {
                    this[this.tableCustomer.idColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime Reg_Time {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableCustomer.Reg_TimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Reg_Time”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.Reg_TimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Name {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.NameColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Birthday {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.BirthdayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Birthday”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.BirthdayColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Address {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.AddressColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Address”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.AddressColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Sex {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.SexColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Sex”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.SexColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Nation {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.NationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Nation”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.NationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Phone_No {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.Phone_NoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Phone_No”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.Phone_NoColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Card_No {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.Card_NoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Card_No”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.Card_NoColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Police {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.PoliceColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Police”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.PoliceColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ValidStartDate {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.ValidStartDateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“ValidStartDate”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.ValidStartDateColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ValidEndDate {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.ValidEndDateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“ValidEndDate”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.ValidEndDateColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string AppendAddress {
                get {
                    try {
                        return ((string)(this[this.tableCustomer.AppendAddressColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“AppendAddress”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.AppendAddressColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public byte[] Pic {
                get {
                    try {
                        return ((byte[])(this[this.tableCustomer.PicColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Customer”中列“Pic”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableCustomer.PicColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsReg_TimeNull() {
                return this.IsNull(this.tableCustomer.Reg_TimeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetReg_TimeNull() {
                this[this.tableCustomer.Reg_TimeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsNameNull() {
                return this.IsNull(this.tableCustomer.NameColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetNameNull() {
                this[this.tableCustomer.NameColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsBirthdayNull() {
                return this.IsNull(this.tableCustomer.BirthdayColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetBirthdayNull() {
                this[this.tableCustomer.BirthdayColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsAddressNull() {
                return this.IsNull(this.tableCustomer.AddressColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetAddressNull() {
                this[this.tableCustomer.AddressColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSexNull() {
                return this.IsNull(this.tableCustomer.SexColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSexNull() {
                this[this.tableCustomer.SexColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsNationNull() {
                return this.IsNull(this.tableCustomer.NationColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetNationNull() {
                this[this.tableCustomer.NationColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPhone_NoNull() {
                return this.IsNull(this.tableCustomer.Phone_NoColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPhone_NoNull() {
                this[this.tableCustomer.Phone_NoColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsCard_NoNull() {
                return this.IsNull(this.tableCustomer.Card_NoColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCard_NoNull() {
                this[this.tableCustomer.Card_NoColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPoliceNull() {
                return this.IsNull(this.tableCustomer.PoliceColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPoliceNull() {
                this[this.tableCustomer.PoliceColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsValidStartDateNull() {
                return this.IsNull(this.tableCustomer.ValidStartDateColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetValidStartDateNull() {
                this[this.tableCustomer.ValidStartDateColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsValidEndDateNull() {
                return this.IsNull(this.tableCustomer.ValidEndDateColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetValidEndDateNull() {
                this[this.tableCustomer.ValidEndDateColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsAppendAddressNull() {
                return this.IsNull(this.tableCustomer.AppendAddressColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetAppendAddressNull() {
                this[this.tableCustomer.AppendAddressColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPicNull() {
                return this.IsNull(this.tableCustomer.PicColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPicNull() {
                this[this.tableCustomer.PicColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class DeparmentRow : global::System.Data.DataRow {
            private DeparmentDataTable tableDeparment;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DeparmentRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDeparment = ((DeparmentDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int DepartID {
                get {
                    try {
                        return ((int)(this[this.tableDeparment.DepartIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“DepartID”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.DepartIDColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string DepartCode {
                get {
                    try {
                        return ((string)(this[this.tableDeparment.DepartCodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“DepartCode”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.DepartCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string DepartName {
                get {
                    try {
                        return ((string)(this[this.tableDeparment.DepartNameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“DepartName”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.DepartNameColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string DepartParentCode {
                get {
                    try {
                        return ((string)(this[this.tableDeparment.DepartParentCodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“DepartParentCode”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.DepartParentCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int DepartPrincipalID {
                get {
                    try {
                        return ((int)(this[this.tableDeparment.DepartPrincipalIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“DepartPrincipalID”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.DepartPrincipalIDColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Notes {
                get {
                    try {
                        return ((string)(this[this.tableDeparment.NotesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“Notes”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.NotesColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime ModifyTime {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableDeparment.ModifyTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“ModifyTime”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.ModifyTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Status {
                get {
                    try {
                        return ((int)(this[this.tableDeparment.StatusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“Status”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.StatusColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int IsAnZhuang {
                get {
                    try {
                        return ((int)(this[this.tableDeparment.IsAnZhuangColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“IsAnZhuang”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.IsAnZhuangColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public byte[] Depart_Pic {
                get {
                    try {
                        return ((byte[])(this[this.tableDeparment.Depart_PicColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Deparment”中列“Depart_Pic”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableDeparment.Depart_PicColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDepartIDNull() {
                return this.IsNull(this.tableDeparment.DepartIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDepartIDNull() {
                this[this.tableDeparment.DepartIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDepartCodeNull() {
                return this.IsNull(this.tableDeparment.DepartCodeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDepartCodeNull() {
                this[this.tableDeparment.DepartCodeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDepartNameNull() {
                return this.IsNull(this.tableDeparment.DepartNameColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDepartNameNull() {
                this[this.tableDeparment.DepartNameColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDepartParentCodeNull() {
                return this.IsNull(this.tableDeparment.DepartParentCodeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDepartParentCodeNull() {
                this[this.tableDeparment.DepartParentCodeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDepartPrincipalIDNull() {
                return this.IsNull(this.tableDeparment.DepartPrincipalIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDepartPrincipalIDNull() {
                this[this.tableDeparment.DepartPrincipalIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsNotesNull() {
                return this.IsNull(this.tableDeparment.NotesColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetNotesNull() {
                this[this.tableDeparment.NotesColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModifyTimeNull() {
                return this.IsNull(this.tableDeparment.ModifyTimeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModifyTimeNull() {
                this[this.tableDeparment.ModifyTimeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusNull() {
                return this.IsNull(this.tableDeparment.StatusColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusNull() {
                this[this.tableDeparment.StatusColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsIsAnZhuangNull() {
                return this.IsNull(this.tableDeparment.IsAnZhuangColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetIsAnZhuangNull() {
                this[this.tableDeparment.IsAnZhuangColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDepart_PicNull() {
                return this.IsNull(this.tableDeparment.Depart_PicColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDepart_PicNull() {
                this[this.tableDeparment.Depart_PicColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class S_UserRow : global::System.Data.DataRow {
            private S_UserDataTable tableS_User;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal S_UserRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableS_User = ((S_UserDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Use_Id {
                get {
                    try {
                        return ((int)(this[this.tableS_User.Use_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Use_Id”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Use_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Use_Name {
                get {
                    try {
                        return ((string)(this[this.tableS_User.Use_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Use_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Use_NameColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Use_Password {
                get {
                    try {
                        return ((string)(this[this.tableS_User.Use_PasswordColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Use_Password”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Use_PasswordColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Emp_Id {
                get {
                    try {
                        return ((int)(this[this.tableS_User.Emp_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Emp_Id”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Emp_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Use_ConnectStatus {
                get {
                    try {
                        return ((int)(this[this.tableS_User.Use_ConnectStatusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Use_ConnectStatus”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Use_ConnectStatusColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Use_Flag {
                get {
                    try {
                        return ((string)(this[this.tableS_User.Use_FlagColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Use_Flag”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Use_FlagColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime Use_ModifyTime {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableS_User.Use_ModifyTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Use_ModifyTime”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Use_ModifyTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Use_Status {
                get {
                    try {
                        return ((int)(this[this.tableS_User.Use_StatusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Use_Status”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Use_StatusColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Use_Notes {
                get {
                    try {
                        return ((string)(this[this.tableS_User.Use_NotesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Use_Notes”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Use_NotesColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double ClerkSaleMoney {
                get {
                    try {
                        return ((double)(this[this.tableS_User.ClerkSaleMoneyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“ClerkSaleMoney”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.ClerkSaleMoneyColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int EmployeeID {
                get {
                    try {
                        return ((int)(this[this.tableS_User.EmployeeIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“EmployeeID”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.EmployeeIDColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EmployeeCode {
                get {
                    try {
                        return ((string)(this[this.tableS_User.EmployeeCodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“EmployeeCode”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.EmployeeCodeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EmployeeName {
                get {
                    try {
                        return ((string)(this[this.tableS_User.EmployeeNameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“EmployeeName”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.EmployeeNameColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int DepartmentID {
                get {
                    try {
                        return ((int)(this[this.tableS_User.DepartmentIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“DepartmentID”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.DepartmentIDColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Sex {
                get {
                    try {
                        return ((int)(this[this.tableS_User.SexColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Sex”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.SexColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Birthday {
                get {
                    try {
                        return ((string)(this[this.tableS_User.BirthdayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Birthday”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.BirthdayColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Telephone {
                get {
                    try {
                        return ((string)(this[this.tableS_User.TelephoneColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Telephone”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.TelephoneColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Nation {
                get {
                    try {
                        return ((string)(this[this.tableS_User.NationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Nation”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.NationColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Address {
                get {
                    try {
                        return ((string)(this[this.tableS_User.AddressColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Address”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.AddressColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime WorkDate {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableS_User.WorkDateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“WorkDate”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.WorkDateColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string IDCard {
                get {
                    try {
                        return ((string)(this[this.tableS_User.IDCardColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“IDCard”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.IDCardColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string EmployeeNotes {
                get {
                    try {
                        return ((string)(this[this.tableS_User.EmployeeNotesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“EmployeeNotes”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.EmployeeNotesColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ModifyTime {
                get {
                    try {
                        return ((string)(this[this.tableS_User.ModifyTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“ModifyTime”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.ModifyTimeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Status {
                get {
                    try {
                        return ((int)(this[this.tableS_User.StatusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Status”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.StatusColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public byte[] Emoloyee_Pic {
                get {
                    try {
                        return ((byte[])(this[this.tableS_User.Emoloyee_PicColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“S_User”中列“Emoloyee_Pic”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableS_User.Emoloyee_PicColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUse_IdNull() {
                return this.IsNull(this.tableS_User.Use_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUse_IdNull() {
                this[this.tableS_User.Use_IdColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUse_NameNull() {
                return this.IsNull(this.tableS_User.Use_NameColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUse_NameNull() {
                this[this.tableS_User.Use_NameColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUse_PasswordNull() {
                return this.IsNull(this.tableS_User.Use_PasswordColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUse_PasswordNull() {
                this[this.tableS_User.Use_PasswordColumn] = global::System.Convert.DBNull;
            }
        }
    }
}

#pragma warning restore 1591
