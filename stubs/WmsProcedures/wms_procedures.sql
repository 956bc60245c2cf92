-- Stand-in for the customer's WMS side of the WCS database: its box-task table and the stored
-- procedures WCSTaskHelper (005) calls, P_WcsPx, P_WcsFhk and Proc_xjrw_WCS. MariaDB syntax
-- (load with the mariadb client: DELIMITER lines). The answers are computed from Wms_Zxrw and
-- the input; Jk_wcs_xjrwd (the pick-down interface table) is in 005_WarehouseControlSystem/sql/schema.sql.

-- 作业箱任务：Zt 0 待派箱、1 拣货中、2 待复核、9 完成；Jj 1 加急；Fht 复核台号
CREATE TABLE IF NOT EXISTS Wms_Zxrw (
  Rwid INT AUTO_INCREMENT PRIMARY KEY,
  Xh   VARCHAR(50) NULL,
  Jj   INT NOT NULL DEFAULT 0,
  Zt   INT NOT NULL DEFAULT 0,
  Fht  VARCHAR(20) NULL
);

DROP PROCEDURE IF EXISTS P_WcsPx;
DROP PROCEDURE IF EXISTS P_WcsFhk;
DROP PROCEDURE IF EXISTS Proc_xjrw_WCS;

DELIMITER //

-- 派箱口：888 没有扫到箱子（或没有可派的任务）、999 箱子有任务未拣完、777 只剩复核、
-- 000 箱子领到新任务、001 领到的是加急任务（领到即绑定箱号，转为拣货中）
CREATE PROCEDURE P_WcsPx(IN ZZXID VARCHAR(50), OUT out_Zzx VARCHAR(10))
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  DECLARE v_jj INT DEFAULT 0;
  IF ZZXID IS NULL OR ZZXID = '' OR UPPER(ZZXID) = 'NG' THEN
    SET out_Zzx = '888';
  ELSEIF EXISTS (SELECT 1 FROM Wms_Zxrw WHERE Xh = ZZXID AND Zt = 1) THEN
    SET out_Zzx = '999';
  ELSEIF EXISTS (SELECT 1 FROM Wms_Zxrw WHERE Xh = ZZXID AND Zt = 2) THEN
    SET out_Zzx = '777';
  ELSE
    SELECT Rwid, Jj INTO v_id, v_jj FROM Wms_Zxrw WHERE Zt = 0 AND Xh IS NULL ORDER BY Jj DESC, Rwid LIMIT 1;
    IF v_id IS NULL THEN
      SET out_Zzx = '888';
    ELSE
      UPDATE Wms_Zxrw SET Xh = ZZXID, Zt = 1 WHERE Rwid = v_id;
      SET out_Zzx = IF(v_jj = 1, '001', '000');
    END IF;
  END IF;
END //

-- 复核口：箱子待复核任务的复核台号，没有则 99（异常口）
CREATE PROCEDURE P_WcsFhk(IN ZZXID VARCHAR(50), OUT out_Zzx VARCHAR(10))
BEGIN
  DECLARE v_fht VARCHAR(20) DEFAULT NULL;
  SELECT Fht INTO v_fht FROM Wms_Zxrw WHERE Xh = ZZXID AND Zt = 2 ORDER BY Rwid LIMIT 1;
  SET out_Zzx = COALESCE(v_fht, '99');
END //

-- 输送线新任务：有待派箱任务返回 1，否则 0
CREATE PROCEDURE Proc_xjrw_WCS()
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM Wms_Zxrw WHERE Zt = 0 AND Xh IS NULL), '1', '0');
END //

DELIMITER ;
