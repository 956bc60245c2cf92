-- CalvaRia (001) interface/task database (任务数据库, "TaskLink" in TaskLink): the pick jobs the WMS hands
-- over (dzbq_hz/dzbq_mx, jkbs 0 = new) and the basket numbers written back (zzsk_wms_jhlzh). Tables named
-- as the classes in 002_CalvaRia/src/CalvaRia, columns as their properties. MariaDB; apply with
--   mariadb -h 127.0.0.1 -u wms -pwms <database> < task.sql
CREATE TABLE IF NOT EXISTS dzbq_hz (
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

CREATE TABLE IF NOT EXISTS dzbq_mx (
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

CREATE TABLE IF NOT EXISTS zzsk_wms_jhlzh (
  Job_No VARCHAR(30) NULL,
  lzh VARCHAR(50) NULL,
  fhtbh VARCHAR(50) NULL,
  zcwbh VARCHAR(50) NULL,
  is_qr VARCHAR(10) NULL,
  createtime VARCHAR(30) NULL,
  zt INT NULL,
  bendian VARCHAR(50) NULL
);
