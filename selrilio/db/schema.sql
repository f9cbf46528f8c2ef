-- The terminal's database (Globals.DatabaseFileName, a SQL CE .sdf file on the device; a SQLite
-- file here). Only the tables and columns that the code reads and writes. Plain SQL that both
-- SQL CE and SQLite run; values the code reads back as text are nvarchar.

-- One row per card read or check: CardIIRead.ReadCard (read), .Check (check: login failure, no answer,
-- result), .CheckResult (serial reader); QueryParamInput filters on sequenceno, querydate, name, idno and
-- usercode; DataManager lists it; SysUtils.CheckDBRecord prunes it.
CREATE TABLE idcarddata (
    usercode nvarchar(20),
    name nvarchar(30),
    idno nvarchar(18),
    querydate nvarchar(8),
    querytime nvarchar(6),
    sequenceno int,
    resultcode nvarchar(10),
    police nvarchar(100),
    idtype nvarchar(1),
    newaddr nvarchar(100),
    nodesequenceno nvarchar(50),
    businesscode nvarchar(2)
);

-- The terminal's settings, first row only (CardIIRead.Load Form4_Load). serverport is parsed
-- without a fallback; readerled, readcardtimeout and prtserverport fall back when unparsable.
-- chkusername holds the org code, chkpassword the serial reader's port name; execchk and
-- useproxy are on when they start with "1".
CREATE TABLE systemconfig (
    serverip nvarchar(100),
    serverport int,
    serialport nvarchar(100),
    interface nvarchar(2),
    interfaceconstr nvarchar(200),
    chkusername nvarchar(50),
    chkpassword nvarchar(100),
    proxyparam nvarchar(100),
    prtserverip nvarchar(100),
    prtserverport int,
    readerled int,
    readcardtimeout int,
    execchk nvarchar(1),
    useproxy nvarchar(1)
);

-- Code tables of OneExactChkResult: dicttype '1' sex, '2' schooling, '3' marriage, '4' place.
CREATE TABLE dictionary (
    dicttype nvarchar(2),
    dictcode nvarchar(10),
    dictdescript nvarchar(50)
);

-- The terminal's users: the login (UserLoginNew) checks usercode and userpwd and keeps
-- usercname (Globals.gl_usercode, gl_userpwd, gl_usercname); QueryParamInput reads usercode
-- and userename.
CREATE TABLE usermanager (
    usercode nvarchar(20),
    usercname nvarchar(30),
    userename nvarchar(30),
    userpwd nvarchar(20)
);

-- Print counts of SysUtils.UpdatePrtCount(prttype): prttype '0' prints (check result, card
-- copy), '1' certificates.
CREATE TABLE prtcount (
    prttype nvarchar(1),
    printcount int
);
