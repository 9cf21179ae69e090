-- BarrierFrame SQLComm: BF_CLASS_USER_M, the users of a class.
CREATE TABLE IF NOT EXISTS bf_class_user_m (
	class_id			varchar(10)		NOT NULL,
	mbr_uid				varchar(10)		NOT NULL,
	CONSTRAINT "PK_BF_CLASS_USER_M" PRIMARY KEY (class_id, mbr_uid)
);
