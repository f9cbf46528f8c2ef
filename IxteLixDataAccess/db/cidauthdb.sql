-- CIDAuthDB on PostgreSQL: the tables the DA classes read and write, the stored procedures and the
-- dictionary table function as PostgreSQL functions, and a small seed. Run it inside the database
-- as its owner: psql -h 127.0.0.1 -U <uid> -d CIDAuthDB -f cidauthdb.sql
-- Names are unquoted (folded to lower case) as the DA's SQL writes them; the result columns of the
-- functions keep the names the callers read.

create table tSysUser (
	iUserId serial primary key,
	sLogName varchar(50) not null unique,
	sPassword varchar(50),
	sUserName varchar(50)
);

-- Rights are id lists written ",1,2," (an empty list is ",").
create table tSysRole (
	iRoleId serial primary key,
	sRoleName varchar(50) not null,
	sModuleRight varchar(2000) not null default ',',
	sResourceRight varchar(2000) not null default ','
);

create table tSysUserRole (
	sLogName varchar(50) not null,
	iRoleId int not null references tSysRole
);

create table tSysModule (
	iModuleId int primary key,
	sModuleText varchar(50),
	sModuleImageUrl varchar(200),
	sModuleNavigate varchar(200),
	sModuleTarget varchar(20),
	sFillTreeDelegate varchar(50),
	iParentId int,
	sModuleImageUrl2 varchar(200),
	iOrder int,
	sNavigateParam varchar(200),
	sModuleRightId varchar(20),
	bIsShow smallint not null default 1
);

-- sDeviceSAMCode holds the SAM code as IxteLix.Common.Encrypt.Encryption gives it.
create table tSysDevice (
	iDeviceId serial primary key,
	sDeviceSAMCode varchar(64) not null,
	sDeviceName varchar(50)
);

create table tSysUserLog (
	iLogId serial primary key,
	sLogName varchar(50),
	sObject varchar(100),
	dtOpTime timestamp,
	sOpCode varchar(50),
	sOpResult varchar(20),
	sOpMac varchar(20),
	sOpIp varchar(20),
	sOpDesc varchar(500)
);

create table tSysDic (
	sDicCode varchar(20) not null,
	sDicValue varchar(20) not null,
	sDicValueDesc varchar(100)
);

create function Proc_SysRight_SelectUserModuleRight("UserName" varchar)
returns table ("moduleRight" varchar) language sql stable as $$
	select r.sModuleRight from tSysRole r join tSysUserRole u on u.iRoleId=r.iRoleId
	where u.sLogName=$1 order by r.iRoleId
$$;

create function Proc_SysRight_SelectUserResourcRight("UserName" varchar)
returns table ("resourceRight" varchar) language sql stable as $$
	select r.sResourceRight from tSysRole r join tSysUserRole u on u.iRoleId=r.iRoleId
	where u.sLogName=$1 order by r.iRoleId
$$;

create function Proc_SysRight_SelectRoleByUserName("UserName" varchar)
returns table ("sRoleName" varchar) language sql stable as $$
	select r.sRoleName from tSysRole r join tSysUserRole u on u.iRoleId=r.iRoleId
	where u.sLogName=$1 order by r.iRoleId
$$;

create function Func_Sys_SelectDicValueByCode(dicCode varchar)
returns table ("sDicValue" varchar, "sDicValueDesc" varchar) language sql stable as $$
	select sDicValue, sDicValueDesc from tSysDic where sDicCode=$1
$$;

-- Seed: admin, a member of the administrators role, an operator in two roles, modules, a device.
insert into tSysUser (sLogName, sPassword, sUserName) values
	('admin', 'admin', '系统管理员'),
	('manager', 'manager', '管理员'),
	('operator', 'op123', '操作员');

insert into tSysRole (iRoleId, sRoleName, sModuleRight, sResourceRight) values
	(1, 'Administrators', ',1,2,3,4,', ',1,2,3,'),
	(2, 'Operators', ',1,2,', ',1,'),
	(3, 'Auditors', ',4,', ',3,');

insert into tSysUserRole (sLogName, iRoleId) values
	('manager', 1), ('operator', 2), ('operator', 3);

insert into tSysModule (iModuleId, sModuleText, sModuleImageUrl, sModuleNavigate, sModuleTarget,
	sFillTreeDelegate, iParentId, sModuleImageUrl2, iOrder, sNavigateParam, sModuleRightId, bIsShow) values
	(1, '系统管理', 'images/sys.gif', '', '', '', 0, 'images/sys2.gif', 1, '', '1', 1),
	(2, '用户管理', 'images/user.gif', 'UserManage.aspx', 'main', '', 1, '', 2, 'mode=list', '2', 1),
	(3, '设备管理', 'images/dev.gif', 'DeviceManage.aspx', 'main', '', 1, '', 1, 'mode=list', '3', 1),
	(4, '日志查询', 'images/log.gif', 'LogQuery.aspx', 'main', '', 1, '', 3, 'id={nodeData}&state={nodeState}', '4', 1),
	(5, '数据备份', 'images/bak.gif', 'Backup.aspx', 'main', '', 1, '', 4, '', '5', 0);

insert into tSysDevice (sDeviceSAMCode, sDeviceName) values
	(upper(md5('05.01-20091118-0000001-4290937522')), '终端1');

insert into tSysDic (sDicCode, sDicValue, sDicValueDesc) values
	('OpType', '1', '登录'),
	('OpType', '2', '退出'),
	('OpType', '3', '核查');
