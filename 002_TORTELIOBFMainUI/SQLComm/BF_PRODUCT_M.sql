-- BarrierFrame SQLComm: BF_PRODUCT_M, the products; the console fills it from its settings at every start.
CREATE TABLE IF NOT EXISTS bf_product_m (
	product_id			integer			NOT NULL,
	product_name		varchar(255),
	PRIMARY KEY (product_id)
);
