-- Stand-in for the customer's WMS procedures that WPFWCSTaskHelper (005, driven by the WPF front end 004) calls:
-- the SmqProcDic ones not in wms_procedures.sql (P_WcsJhk, P_WcsJihk, P_WcsRkk, P_WcsCz, P_WcsFhtResult) and the
-- review-station reflow line pair WCS_FhtHlxAdd / WCS_FhtHlxQt. Load after wms_procedures.sql (uses its Wms_Zxrw).
-- MariaDB syntax (mariadb client: DELIMITER lines). Answers are computed from these tables and the input.

-- 作业箱任务的拣货明细：Qy 拣货区（即该区分流扫码器编号），Wc 1 已拣完
CREATE TABLE IF NOT EXISTS Wms_Zxmx (
  Rwid INT NOT NULL,
  Qy   VARCHAR(20) NOT NULL,
  Wc   INT NOT NULL DEFAULT 0
);
-- 箱子的集货口与称得的重量
CREATE TABLE IF NOT EXISTS Wms_Jhk (
  Xh  VARCHAR(50) NOT NULL PRIMARY KEY,
  Jhk VARCHAR(10) NOT NULL,
  Zl  DECIMAL(10,2) NULL
);
-- 扫描记录（含 NG/NOREAD）
CREATE TABLE IF NOT EXISTS Wms_Smjl (
  Id  INT AUTO_INCREMENT PRIMARY KEY,
  SMQ VARCHAR(50) NULL,
  Tm  VARCHAR(200) NULL,
  Jg  VARCHAR(20) NULL,
  Sj  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
-- 复核台回流线信号
CREATE TABLE IF NOT EXISTS Wms_FhtHlx (
  Id      INT AUTO_INCREMENT PRIMARY KEY,
  Fht     VARCHAR(50) NULL,
  Biaoshi INT NOT NULL,
  Sj      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DROP PROCEDURE IF EXISTS P_WcsJhk;
DROP PROCEDURE IF EXISTS P_WcsRkk;
DROP PROCEDURE IF EXISTS P_WcsJihk;
DROP PROCEDURE IF EXISTS P_WcsCz;
DROP PROCEDURE IF EXISTS P_WcsFhtResult;
DROP PROCEDURE IF EXISTS WCS_FhtHlxAdd;
DROP PROCEDURE IF EXISTS WCS_FhtHlxQt;

DELIMITER //

-- 分流（拣货口）：箱子拣货中的任务在本区（SMQ）还有未拣明细 1 移载进区，否则 2 直行
CREATE PROCEDURE P_WcsJhk(IN SMQ VARCHAR(50), IN ZZXID VARCHAR(200), OUT out_Zzx VARCHAR(10))
BEGIN
  SET out_Zzx = IF(EXISTS (SELECT 1 FROM Wms_Zxrw r JOIN Wms_Zxmx m ON m.Rwid = r.Rwid
                           WHERE r.Xh = ZZXID AND r.Zt = 1 AND m.Qy = SMQ AND m.Wc = 0), '1', '2');
  INSERT INTO Wms_Smjl (SMQ, Tm, Jg) VALUES (SMQ, ZZXID, out_Zzx);
END //

-- 核查（入库口）：拣货中的任务明细全部拣完 1 移载去复核（转待复核），还有未拣 3 右移载回拣货线，没有任务 2 直行
CREATE PROCEDURE P_WcsRkk(IN SMQ VARCHAR(50), IN ZZXID VARCHAR(200), OUT out_Zzx VARCHAR(10))
BEGIN
  DECLARE v_id INT DEFAULT NULL;
  SELECT Rwid INTO v_id FROM Wms_Zxrw WHERE Xh = ZZXID AND Zt = 1 ORDER BY Rwid LIMIT 1;
  IF v_id IS NULL THEN
    SET out_Zzx = '2';
  ELSEIF EXISTS (SELECT 1 FROM Wms_Zxmx WHERE Rwid = v_id AND Wc = 0) THEN
    SET out_Zzx = '3';
  ELSE
    UPDATE Wms_Zxrw SET Zt = 2 WHERE Rwid = v_id;
    SET out_Zzx = '1';
  END IF;
  INSERT INTO Wms_Smjl (SMQ, Tm, Jg) VALUES (SMQ, ZZXID, out_Zzx);
END //

-- 集货口：箱子的集货口，没有则 99（异常口）
CREATE PROCEDURE P_WcsJihk(IN SMQ VARCHAR(50), IN ZZXID VARCHAR(200), OUT out_Zzx VARCHAR(10))
BEGIN
  SET out_Zzx = COALESCE((SELECT Jhk FROM Wms_Jhk WHERE Xh = ZZXID), '99');
  INSERT INTO Wms_Smjl (SMQ, Tm, Jg) VALUES (SMQ, ZZXID, out_Zzx);
END //

-- 称重集货口：记下箱子重量并返回其集货口；没有重量（0 或空）或没有集货口 99
CREATE PROCEDURE P_WcsCz(IN ZZXID VARCHAR(200), IN SMQ VARCHAR(50), IN ZZXZL VARCHAR(20), OUT out_Zzx VARCHAR(10))
BEGIN
  IF COALESCE(ZZXZL + 0, 0) = 0 THEN
    SET out_Zzx = '99';
  ELSE
    UPDATE Wms_Jhk SET Zl = ZZXZL + 0 WHERE Xh = ZZXID;
    SET out_Zzx = COALESCE((SELECT Jhk FROM Wms_Jhk WHERE Xh = ZZXID), '99');
  END IF;
  INSERT INTO Wms_Smjl (SMQ, Tm, Jg) VALUES (SMQ, ZZXID, out_Zzx);
END //

-- 自动分配复核口：WCS 选定的复核台记到箱子的任务上（复核口 P_WcsFhk 据此放行）
CREATE PROCEDURE P_WcsFhtResult(IN ZZXID VARCHAR(200), IN SMQ VARCHAR(50), IN FHTBH VARCHAR(20))
BEGIN
  UPDATE Wms_Zxrw SET Fht = FHTBH WHERE Xh = ZZXID AND Zt IN (1, 2) AND FHTBH IS NOT NULL;
  INSERT INTO Wms_Smjl (SMQ, Tm, Jg) VALUES (SMQ, ZZXID, FHTBH);
END //

-- 复核台回流线信号记录
CREATE PROCEDURE WCS_FhtHlxAdd(IN fht VARCHAR(50), IN biaoshi INT)
BEGIN
  INSERT INTO Wms_FhtHlx (Fht, Biaoshi) VALUES (fht, biaoshi);
END //

-- 回流线启停：有待复核的箱子 1 开，否则 0 停
CREATE PROCEDURE WCS_FhtHlxQt()
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM Wms_Zxrw WHERE Zt = 2), 1, 0);
END //

DELIMITER ;
