-- BarrierFrame SQLComm: US_DEPARTMENT_M, companies and departments (the organisation tree).
-- DEP_UID '0299999999' with DEP_CODE 'UNKNOWN' is the not-registered node (mi-touroku), kept by every import.
-- DEP_UID '0' (DEP_CLASS_CODE 98) is the root, the parent of the companies, which the export writes first.
CREATE TABLE IF NOT EXISTS us_department_m (
	dep_uid				varchar(10)		NOT NULL,
	p_dep_uid			varchar(10),
	dep_code			varchar(10),
	dep_name			varchar(30),
	dep_alias			varchar(30),
	dep_class_code		integer,
	co_uid				varchar(10),
	co_code				varchar(10),
	co_name				varchar(30),
	show_order			integer,
	address				varchar(255),
	phne_no				varchar(64),
	fax_no				varchar(64),
	domain_name			varchar(255),
	home_server_name	varchar(255),
	custom_attribute1	varchar(255),
	custom_attribute2	varchar(255),
	custom_attribute3	varchar(255),
	custom_attribute4	varchar(255),
	custom_attribute5	varchar(255),
	custom_attribute6	varchar(255),
	CONSTRAINT "US_DEPARTMENT_M_PK" PRIMARY KEY (dep_uid)
);

INSERT INTO us_department_m (dep_uid, p_dep_uid, dep_code, dep_name, dep_class_code, co_uid, co_code, co_name, show_order)
	VALUES ('0', '9999999999', '0', NULL, 98, '0', '0', NULL, 0),
		('0299999999', '0', 'UNKNOWN', U&'\672A\767B\9332', 99, '0', '0', U&'\672A\767B\9332', 99)
	ON CONFLICT DO NOTHING;
