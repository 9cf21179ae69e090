-- BarrierFrame SQLComm: BF_PLICY_M, the policy files of a policy set for each product
-- (FILE_NAME holds the file names separated by ';').
CREATE TABLE IF NOT EXISTS bf_plicy_m (
	policyset_id		integer			NOT NULL REFERENCES bf_plicyset_m (policyset_id),
	product_id			integer			NOT NULL,
	file_name			varchar(1024),
	CONSTRAINT "PK_BF_PLICY_M" PRIMARY KEY (policyset_id, product_id)
);
