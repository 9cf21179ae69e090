-- BarrierFrame SQLComm: US_CO_ATTACHED_M, which company a person belongs to (rebuilt from US_ATTACHED_M).
CREATE TABLE IF NOT EXISTS us_co_attached_m (
	co_uid				varchar(10),
	mbr_uid				varchar(10)		NOT NULL,
	mbr_code			varchar(10)
);
