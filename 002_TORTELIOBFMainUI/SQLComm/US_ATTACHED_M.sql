-- BarrierFrame SQLComm: US_ATTACHED_M, which department a person belongs to (one row per department).
CREATE TABLE IF NOT EXISTS us_attached_m (
	dep_uid				varchar(10)		NOT NULL,
	mbr_uid				varchar(10)		NOT NULL,
	co_code				varchar(10),
	co_uid				varchar(10),
	dep_code			varchar(10),
	mbr_name			varchar(40),
	dep_name			varchar(30),
	dep_alias			varchar(30),
	co_name				varchar(30),
	post_uid			varchar(10),
	post_name			varchar(64),
	show_order			integer,
	extension_no		varchar(64),
	mbr_code			varchar(10),
	custom_attribute1	varchar(255),
	custom_attribute2	varchar(255),
	custom_attribute3	varchar(255),
	custom_attribute4	varchar(255),
	custom_attribute5	varchar(255),
	custom_attribute6	varchar(255),
	CONSTRAINT "US_ATTACHED_M_PK" PRIMARY KEY (dep_uid, mbr_uid)
);
