-- CalvaRia (001) system database (标签数据库, "LempLink" in TaskLink): tables named as the classes in
-- 002_CalvaRia/src/CalvaRia, columns as their properties. MariaDB; apply with
--   mariadb -h 127.0.0.1 -u wms -pwms <database> < lemp.sql
CREATE TABLE IF NOT EXISTS LempFenZuTable (
  ID INT NOT NULL AUTO_INCREMENT,
  FenZu VARCHAR(50) NOT NULL,
  XuHao INT NOT NULL DEFAULT 0,
  Remark VARCHAR(255) NULL,
  bendian VARCHAR(50) NULL,
  PRIMARY KEY (FenZu),
  KEY (ID)
);

CREATE TABLE IF NOT EXISTS LempContectTable (
  Id INT NOT NULL AUTO_INCREMENT,
  FenZu VARCHAR(50) NOT NULL,
  XiangDao VARCHAR(50) NOT NULL DEFAULT '',
  GatewayID INT NOT NULL,
  NodeAddr VARCHAR(50) NOT NULL,
  Jwh VARCHAR(50) NULL,
  ThirdAddr INT NOT NULL DEFAULT 1,
  TaskType INT NOT NULL,
  LempType INT NOT NULL,
  IsRfid TINYINT(1) NOT NULL DEFAULT 0,
  `Interval` INT NOT NULL DEFAULT 0,
  Hang VARCHAR(50) NULL,
  Lie VARCHAR(50) NULL,
  Color INT NULL,
  IsBj TINYINT(1) NOT NULL DEFAULT 0,
  bendian VARCHAR(50) NULL,
  PRIMARY KEY (Id)
);

CREATE TABLE IF NOT EXISTS RfidBindHumanTable (
  ID INT NOT NULL AUTO_INCREMENT,
  DzyCode VARCHAR(50) NULL,
  DzyName VARCHAR(50) NULL,
  UID VARCHAR(50) NULL,
  FenZu VARCHAR(50) NULL,
  `Index` INT NOT NULL DEFAULT 0,
  bendian VARCHAR(50) NULL,
  PRIMARY KEY (ID)
);

CREATE TABLE IF NOT EXISTS JianHuoLanZiHao (
  Job_No VARCHAR(30) NULL,
  lzh VARCHAR(50) NULL,
  fhtbh VARCHAR(50) NULL,
  zcwbh VARCHAR(50) NULL,
  is_qr VARCHAR(10) NULL,
  createtime VARCHAR(30) NULL,
  zt INT NULL,
  bendian VARCHAR(50) NULL
);

CREATE TABLE IF NOT EXISTS BiaoQianHcHz (
  Job_No VARCHAR(30) NOT NULL,
  bgyrq VARCHAR(19) NULL,
  jhwctime VARCHAR(20) NULL,
  fhtbh VARCHAR(5) NULL,
  rwbs VARCHAR(12) NULL,
  jkbs INT NULL,
  tms INT NULL,
  up_bj INT NOT NULL DEFAULT 0,
  bendian VARCHAR(50) NULL,
  PRIMARY KEY (Job_No)
);

CREATE TABLE IF NOT EXISTS BiaoQianHcMx (
  Job_No VARCHAR(24) NULL,
  PickupName VARCHAR(15) NULL,
  lzh VARCHAR(10) NULL,
  jhwctime VARCHAR(20) NULL,
  jwh VARCHAR(15) NULL,
  spid VARCHAR(11) NULL,
  shl INT NOT NULL DEFAULT 0,
  sjshl INT NULL,
  dw VARCHAR(4) NULL,
  jkbs INT NULL,
  shans INT NULL,
  color INT NULL,
  djbh VARCHAR(14) NOT NULL,
  dj_sn INT NOT NULL,
  pihao VARCHAR(255) NULL,
  spmch VARCHAR(255) NULL,
  shengccj VARCHAR(255) NULL,
  yxqz VARCHAR(255) NULL,
  Shpgg VARCHAR(255) NULL,
  bendian VARCHAR(50) NULL,
  PRIMARY KEY (djbh, dj_sn)
);
