-- BarrierFrame SQLComm: 1 when every stored procedure and function of the product exists, else 0.
SELECT CASE WHEN to_regproc('prdgetuid') IS NOT NULL
	AND to_regproc('prdcheckinitaildata') IS NOT NULL
	AND to_regproc('prdgetloginfo') IS NOT NULL
	AND to_regproc('prdtreenodemove') IS NOT NULL
	AND to_regproc('prdtreenodecopy') IS NOT NULL
	AND to_regproc('fncattachmember') IS NOT NULL
	AND to_regproc('fnccopyclass') IS NOT NULL
	AND to_regproc('fnccopydepartment') IS NOT NULL
	THEN 1 ELSE 0 END
