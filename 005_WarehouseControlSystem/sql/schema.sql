-- 星云WCS仓储控制程序：WCS 数据库（“WCS数据库连接设置”所连的库）里程序读写的表。
-- MariaDB / MySQL 语法；列名与 ElroLia.WCSModel 各类的 ColumnName 一致。
-- 用法：mariadb -u<用户> -p<密码> <库名> < schema.sql

-- 扫码器（上报机）：编号、IP、反馈PLC地址、类型（EFbkType）、备注、挂接存储过程
CREATE TABLE IF NOT EXISTS SMQTable (
  SMQXh   VARCHAR(50)  NOT NULL PRIMARY KEY,
  SMQIP   VARCHAR(50)  NULL,
  Fbk     INT          NOT NULL DEFAULT 0,
  FbkType INT          NOT NULL DEFAULT 0,
  Remark  VARCHAR(200) NULL,
  Proc    VARCHAR(100) NULL
);

-- 扫码器与分拨口映射：Fht = 扫码器的PLC地址（SMQTable.Fbk），Fbk = 对应分拨口
CREATE TABLE IF NOT EXISTS FenBoKouTable (
  Fht    VARCHAR(50)  NOT NULL PRIMARY KEY,
  Fbk    VARCHAR(50)  NULL,
  XuHao  INT          NOT NULL DEFAULT 0,
  Remark VARCHAR(200) NULL
);

-- 提升机
CREATE TABLE IF NOT EXISTS TiShengJiTable (
  TsjBh   VARCHAR(50)  NOT NULL PRIMARY KEY,
  YiLPLC  INT          NOT NULL DEFAULT 0,
  ErLPLC  INT          NOT NULL DEFAULT 0,
  SanLPLC INT          NOT NULL DEFAULT 0,
  SmqIP   VARCHAR(50)  NULL,
  XuHao   INT          NOT NULL DEFAULT 0,
  Remark  VARCHAR(200) NULL,
  Url     VARCHAR(200) NULL
);

-- 复核台（FHT口）
CREATE TABLE IF NOT EXISTS FhtTable (
  ID       VARCHAR(50)  NOT NULL PRIMARY KEY,
  Fht      VARCHAR(50)  NULL,
  FhtMch   VARCHAR(100) NULL,
  FhtState VARCHAR(20)  NULL
);

-- FHT流向：FHT口与转向地址
CREATE TABLE IF NOT EXISTS FhtHlxTable (
  ID   INT         NOT NULL PRIMARY KEY,
  Fht  VARCHAR(50) NULL,
  Addr INT         NOT NULL DEFAULT 0
);

-- 报警监控：PLC地址
CREATE TABLE IF NOT EXISTS YjJkTable (
  ID     VARCHAR(50)  NOT NULL PRIMARY KEY,
  Plc    VARCHAR(50)  NULL,
  Remark VARCHAR(200) NULL
);

-- 下架任务接口（WMS 写入，WCS 分拨口读取并回写 smTime）
CREATE TABLE IF NOT EXISTS Jk_wcs_xjrwd (
  Zzxid     VARCHAR(50)  NULL,
  ReceiptNo VARCHAR(50)  NULL,
  Tckid     VARCHAR(50)  NULL,
  ksTime    DATETIME     NOT NULL DEFAULT CURRENT_TIMESTAMP,
  smTime    DATETIME     NOT NULL DEFAULT '1900-01-01 00:00:00',
  Issm      VARCHAR(10)  NULL,
  KEY IX_Jk_wcs_xjrwd_Zzxid (Zzxid)
);
