-- A usable terminal here. The centre stand-in serves HTTP on 127.0.0.1:8080, its default
-- (interface "0" builds http://<serverip>/..., so serverip carries the port); the org code 0001 is
-- the centre's. The print stand-in listens on 127.0.0.1:9080 (prtserverip 127.0.0.1 selects the
-- XML text route). The serial ports are the terminal ends of the socat pairs the start script
-- makes: /tmp/standin/ttyHost (host PC link, serialport) and /tmp/standin/ttyReader (serial
-- reader, chkpassword).
INSERT INTO systemconfig (serverip, serverport, serialport, interface, interfaceconstr, chkusername, chkpassword, proxyparam, prtserverip, prtserverport, readerled, readcardtimeout, execchk, useproxy)
VALUES ('127.0.0.1:8080', 8080, '/tmp/standin/ttyHost', '0', '', '0001', '/tmp/standin/ttyReader', '', '127.0.0.1', 9080, 0, 20, '0', '0');

-- admin may not run checks (btn_OneChk refuses usercode "admin"); test01 is an operator, with the
-- code and password of a user of the centre stand-in.
INSERT INTO usermanager (usercode, usercname, userename, userpwd) VALUES ('admin', '管理员', 'admin', 'admin');
INSERT INTO usermanager (usercode, usercname, userename, userpwd) VALUES ('test01', '操作员', 'operator', '123456');

INSERT INTO prtcount (prttype, printcount) VALUES ('0', 0);
INSERT INTO prtcount (prttype, printcount) VALUES ('1', 0);

-- Sex (GB/T 2261.1).
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('1', '0', '未知的性别');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('1', '1', '男');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('1', '2', '女');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('1', '9', '未说明的性别');
-- Schooling (GB/T 4658).
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('2', '10', '研究生');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('2', '20', '大学本科');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('2', '30', '大学专科');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('2', '40', '中等专科');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('2', '60', '高中');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('2', '70', '初中');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('2', '80', '小学');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('2', '90', '其他');
-- Marriage (GB/T 2261.2).
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('3', '10', '未婚');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('3', '20', '已婚');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('3', '30', '丧偶');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('3', '40', '离婚');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('3', '90', '未说明');
-- Birth and native place (GB/T 2260, 6 digits): the provinces and a few cities.
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '110000', '北京市');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '120000', '天津市');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '130000', '河北省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '140000', '山西省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '150000', '内蒙古自治区');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '150100', '内蒙古自治区呼和浩特市');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '210000', '辽宁省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '220000', '吉林省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '230000', '黑龙江省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '310000', '上海市');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '320000', '江苏省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '330000', '浙江省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '340000', '安徽省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '350000', '福建省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '350100', '福建省福州市');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '360000', '江西省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '370000', '山东省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '410000', '河南省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '420000', '湖北省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '430000', '湖南省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '440000', '广东省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '440100', '广东省广州市');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '440300', '广东省深圳市');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '450000', '广西壮族自治区');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '460000', '海南省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '500000', '重庆市');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '510000', '四川省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '520000', '贵州省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '530000', '云南省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '540000', '西藏自治区');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '610000', '陕西省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '620000', '甘肃省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '630000', '青海省');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '640000', '宁夏回族自治区');
INSERT INTO dictionary (dicttype, dictcode, dictdescript) VALUES ('4', '650000', '新疆维吾尔自治区');
