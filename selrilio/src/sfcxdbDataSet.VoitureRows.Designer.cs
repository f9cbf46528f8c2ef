namespace selrilio {
    using System;

    /// <summary>
    ///表示强类型数据集。
    ///</summary>
    public partial class sfcxdbDataSet : global::System.Data.DataSet {

        public partial class S_UserRow : global::System.Data.DataRow {

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEmp_IdNull() {
                return this.IsNull(this.tableS_User.Emp_IdColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEmp_IdNull() {
                this[this.tableS_User.Emp_IdColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUse_ConnectStatusNull() {
                return this.IsNull(this.tableS_User.Use_ConnectStatusColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUse_ConnectStatusNull() {
                this[this.tableS_User.Use_ConnectStatusColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUse_FlagNull() {
                return this.IsNull(this.tableS_User.Use_FlagColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUse_FlagNull() {
                this[this.tableS_User.Use_FlagColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUse_ModifyTimeNull() {
                return this.IsNull(this.tableS_User.Use_ModifyTimeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUse_ModifyTimeNull() {
                this[this.tableS_User.Use_ModifyTimeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUse_StatusNull() {
                return this.IsNull(this.tableS_User.Use_StatusColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUse_StatusNull() {
                this[this.tableS_User.Use_StatusColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsUse_NotesNull() {
                return this.IsNull(this.tableS_User.Use_NotesColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetUse_NotesNull() {
                this[this.tableS_User.Use_NotesColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsClerkSaleMoneyNull() {
                return this.IsNull(this.tableS_User.ClerkSaleMoneyColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetClerkSaleMoneyNull() {
                this[this.tableS_User.ClerkSaleMoneyColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEmployeeIDNull() {
                return this.IsNull(this.tableS_User.EmployeeIDColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEmployeeIDNull() {
                this[this.tableS_User.EmployeeIDColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEmployeeCodeNull() {
                return this.IsNull(this.tableS_User.EmployeeCodeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEmployeeCodeNull() {
                this[this.tableS_User.EmployeeCodeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEmployeeNameNull() {
                return this.IsNull(this.tableS_User.EmployeeNameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEmployeeNameNull() {
                this[this.tableS_User.EmployeeNameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDepartmentIDNull() {
                return this.IsNull(this.tableS_User.DepartmentIDColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDepartmentIDNull() {
                this[this.tableS_User.DepartmentIDColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSexNull() {
                return this.IsNull(this.tableS_User.SexColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSexNull() {
                this[this.tableS_User.SexColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsBirthdayNull() {
                return this.IsNull(this.tableS_User.BirthdayColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetBirthdayNull() {
                this[this.tableS_User.BirthdayColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsTelephoneNull() {
                return this.IsNull(this.tableS_User.TelephoneColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetTelephoneNull() {
                this[this.tableS_User.TelephoneColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsNationNull() {
                return this.IsNull(this.tableS_User.NationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetNationNull() {
                this[this.tableS_User.NationColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsAddressNull() {
                return this.IsNull(this.tableS_User.AddressColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetAddressNull() {
                this[this.tableS_User.AddressColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsWorkDateNull() {
                return this.IsNull(this.tableS_User.WorkDateColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetWorkDateNull() {
                this[this.tableS_User.WorkDateColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsIDCardNull() {
                return this.IsNull(this.tableS_User.IDCardColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetIDCardNull() {
                this[this.tableS_User.IDCardColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEmployeeNotesNull() {
                return this.IsNull(this.tableS_User.EmployeeNotesColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEmployeeNotesNull() {
                this[this.tableS_User.EmployeeNotesColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModifyTimeNull() {
                return this.IsNull(this.tableS_User.ModifyTimeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModifyTimeNull() {
                this[this.tableS_User.ModifyTimeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusNull() {
                return this.IsNull(this.tableS_User.StatusColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusNull() {
                this[this.tableS_User.StatusColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEmoloyee_PicNull() {
                return this.IsNull(this.tableS_User.Emoloyee_PicColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEmoloyee_PicNull() {
                this[this.tableS_User.Emoloyee_PicColumn] = global::System.Convert.DBNull;
            }
        }

        public class VoitureRow : global::System.Data.DataRow {

            private VoitureDataTable tableVoiture;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal VoitureRow(global::System.Data.DataRowBuilder rb) :
                    base(rb) {
                this.tableVoiture = ((VoitureDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string id {
                get {
                    return ((string)(this[this.tableVoiture.idColumn]));
                }
                set {
                    this[this.tableVoiture.idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Model_Code {
                get {
                    try {
                        return ((string)(this[this.tableVoiture.Model_CodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Model_Code”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.Model_CodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Class_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoiture.Class_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Class_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.Class_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Factory_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoiture.Factory_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Factory_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.Factory_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Color_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoiture.Color_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Color_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.Color_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Seat {
                get {
                    try {
                        return ((int)(this[this.tableVoiture.SeatColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Seat”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.SeatColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.DateTime Buy_Data {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableVoiture.Buy_DataColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Buy_Data”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.Buy_DataColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Prices {
                get {
                    try {
                        return ((string)(this[this.tableVoiture.PricesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Prices”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.PricesColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Frame_No {
                get {
                    try {
                        return ((string)(this[this.tableVoiture.Frame_NoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Frame_No”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.Frame_NoColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Handlebar_No {
                get {
                    try {
                        return ((string)(this[this.tableVoiture.Handlebar_NoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Handlebar_No”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.Handlebar_NoColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Plate_No {
                get {
                    try {
                        return ((string)(this[this.tableVoiture.Plate_NoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“Voiture”中列“Plate_No”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoiture.Plate_NoColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModel_CodeNull() {
                return this.IsNull(this.tableVoiture.Model_CodeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModel_CodeNull() {
                this[this.tableVoiture.Model_CodeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsClass_NameNull() {
                return this.IsNull(this.tableVoiture.Class_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetClass_NameNull() {
                this[this.tableVoiture.Class_NameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFactory_NameNull() {
                return this.IsNull(this.tableVoiture.Factory_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFactory_NameNull() {
                this[this.tableVoiture.Factory_NameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsColor_NameNull() {
                return this.IsNull(this.tableVoiture.Color_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetColor_NameNull() {
                this[this.tableVoiture.Color_NameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSeatNull() {
                return this.IsNull(this.tableVoiture.SeatColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSeatNull() {
                this[this.tableVoiture.SeatColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsBuy_DataNull() {
                return this.IsNull(this.tableVoiture.Buy_DataColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetBuy_DataNull() {
                this[this.tableVoiture.Buy_DataColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPricesNull() {
                return this.IsNull(this.tableVoiture.PricesColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPricesNull() {
                this[this.tableVoiture.PricesColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFrame_NoNull() {
                return this.IsNull(this.tableVoiture.Frame_NoColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFrame_NoNull() {
                this[this.tableVoiture.Frame_NoColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsHandlebar_NoNull() {
                return this.IsNull(this.tableVoiture.Handlebar_NoColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetHandlebar_NoNull() {
                this[this.tableVoiture.Handlebar_NoColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPlate_NoNull() {
                return this.IsNull(this.tableVoiture.Plate_NoColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPlate_NoNull() {
                this[this.tableVoiture.Plate_NoColumn] = global::System.Convert.DBNull;
            }
        }

        public class VoitureClassRow : global::System.Data.DataRow {

            private VoitureClassDataTable tableVoitureClass;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal VoitureClassRow(global::System.Data.DataRowBuilder rb) :
                    base(rb) {
                this.tableVoitureClass = ((VoitureClassDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ID {
                get {
                    return ((int)(this[this.tableVoitureClass.IDColumn]));
                }
                set {
                    this[this.tableVoitureClass.IDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Class_Code {
                get {
                    try {
                        return ((string)(this[this.tableVoitureClass.Class_CodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureClass”中列“Class_Code”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureClass.Class_CodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Class_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoitureClass.Class_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureClass”中列“Class_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureClass.Class_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsClass_CodeNull() {
                return this.IsNull(this.tableVoitureClass.Class_CodeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetClass_CodeNull() {
                this[this.tableVoitureClass.Class_CodeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsClass_NameNull() {
                return this.IsNull(this.tableVoitureClass.Class_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetClass_NameNull() {
                this[this.tableVoitureClass.Class_NameColumn] = global::System.Convert.DBNull;
            }
        }

        public class VoitureColorRow : global::System.Data.DataRow {

            private VoitureColorDataTable tableVoitureColor;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal VoitureColorRow(global::System.Data.DataRowBuilder rb) :
                    base(rb) {
                this.tableVoitureColor = ((VoitureColorDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ID {
                get {
                    return ((int)(this[this.tableVoitureColor.IDColumn]));
                }
                set {
                    this[this.tableVoitureColor.IDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Color_Code {
                get {
                    try {
                        return ((string)(this[this.tableVoitureColor.Color_CodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureColor”中列“Color_Code”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureColor.Color_CodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Color_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoitureColor.Color_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureColor”中列“Color_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureColor.Color_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsColor_CodeNull() {
                return this.IsNull(this.tableVoitureColor.Color_CodeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetColor_CodeNull() {
                this[this.tableVoitureColor.Color_CodeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsColor_NameNull() {
                return this.IsNull(this.tableVoitureColor.Color_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetColor_NameNull() {
                this[this.tableVoitureColor.Color_NameColumn] = global::System.Convert.DBNull;
            }
        }

        public class VoitureFactoryRow : global::System.Data.DataRow {

            private VoitureFactoryDataTable tableVoitureFactory;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal VoitureFactoryRow(global::System.Data.DataRowBuilder rb) :
                    base(rb) {
                this.tableVoitureFactory = ((VoitureFactoryDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ID {
                get {
                    return ((int)(this[this.tableVoitureFactory.IDColumn]));
                }
                set {
                    this[this.tableVoitureFactory.IDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Factory_Code {
                get {
                    try {
                        return ((string)(this[this.tableVoitureFactory.Factory_CodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureFactory”中列“Factory_Code”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureFactory.Factory_CodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Factory_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoitureFactory.Factory_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureFactory”中列“Factory_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureFactory.Factory_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Factory_Address {
                get {
                    try {
                        return ((string)(this[this.tableVoitureFactory.Factory_AddressColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureFactory”中列“Factory_Address”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureFactory.Factory_AddressColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Note {
                get {
                    try {
                        return ((string)(this[this.tableVoitureFactory.NoteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureFactory”中列“Note”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureFactory.NoteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFactory_CodeNull() {
                return this.IsNull(this.tableVoitureFactory.Factory_CodeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFactory_CodeNull() {
                this[this.tableVoitureFactory.Factory_CodeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFactory_NameNull() {
                return this.IsNull(this.tableVoitureFactory.Factory_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFactory_NameNull() {
                this[this.tableVoitureFactory.Factory_NameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFactory_AddressNull() {
                return this.IsNull(this.tableVoitureFactory.Factory_AddressColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFactory_AddressNull() {
                this[this.tableVoitureFactory.Factory_AddressColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsNoteNull() {
                return this.IsNull(this.tableVoitureFactory.NoteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetNoteNull() {
                this[this.tableVoitureFactory.NoteColumn] = global::System.Convert.DBNull;
            }
        }

        public class VoitureModelRow : global::System.Data.DataRow {

            private VoitureModelDataTable tableVoitureModel;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal VoitureModelRow(global::System.Data.DataRowBuilder rb) :
                    base(rb) {
                this.tableVoitureModel = ((VoitureModelDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int id {
                get {
                    return ((int)(this[this.tableVoitureModel.idColumn]));
                }
                set {
                    this[this.tableVoitureModel.idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Model_Code {
                get {
                    try {
                        return ((string)(this[this.tableVoitureModel.Model_CodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureModel”中列“Model_Code”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureModel.Model_CodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Class_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoitureModel.Class_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureModel”中列“Class_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureModel.Class_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Factory_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoitureModel.Factory_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureModel”中列“Factory_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureModel.Factory_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Color_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoitureModel.Color_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureModel”中列“Color_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureModel.Color_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Seat {
                get {
                    try {
                        return ((int)(this[this.tableVoitureModel.SeatColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureModel”中列“Seat”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureModel.SeatColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsModel_CodeNull() {
                return this.IsNull(this.tableVoitureModel.Model_CodeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetModel_CodeNull() {
                this[this.tableVoitureModel.Model_CodeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsClass_NameNull() {
                return this.IsNull(this.tableVoitureModel.Class_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetClass_NameNull() {
                this[this.tableVoitureModel.Class_NameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFactory_NameNull() {
                return this.IsNull(this.tableVoitureModel.Factory_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFactory_NameNull() {
                this[this.tableVoitureModel.Factory_NameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsColor_NameNull() {
                return this.IsNull(this.tableVoitureModel.Color_NameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetColor_NameNull() {
                this[this.tableVoitureModel.Color_NameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSeatNull() {
                return this.IsNull(this.tableVoitureModel.SeatColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSeatNull() {
                this[this.tableVoitureModel.SeatColumn] = global::System.Convert.DBNull;
            }
        }

        public partial class VoitureRegInfoRow : global::System.Data.DataRow {

            private VoitureRegInfoDataTable tableVoitureRegInfo;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal VoitureRegInfoRow(global::System.Data.DataRowBuilder rb) :
                    base(rb) {
                this.tableVoitureRegInfo = ((VoitureRegInfoDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string id {
                get {
                    return ((string)(this[this.tableVoitureRegInfo.idColumn]));
                }
                set {
                    this[this.tableVoitureRegInfo.idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.DateTime reg_time {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableVoitureRegInfo.reg_timeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureRegInfo”中列“reg_time”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureRegInfo.reg_timeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Use_Name {
                get {
                    try {
                        return ((string)(this[this.tableVoitureRegInfo.Use_NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureRegInfo”中列“Use_Name”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureRegInfo.Use_NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string DepartName {
                get {
                    try {
                        return ((string)(this[this.tableVoitureRegInfo.DepartNameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("表“VoitureRegInfo”中列“DepartName”的值为 DBNull。", e);
                    }
                }
                set {
                    this[this.tableVoitureRegInfo.DepartNameColumn] = value;
                }
            }
        }
    }
}
