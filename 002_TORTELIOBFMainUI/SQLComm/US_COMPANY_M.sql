-- BarrierFrame SQLComm: US_COMPANY_M, a company and the department row that stands for it.
CREATE TABLE IF NOT EXISTS us_company_m (
	co_uid				varchar(10)		NOT NULL,
	co_code				varchar(10),
	dep_uid				varchar(10),
	PRIMARY KEY (co_uid)
);
