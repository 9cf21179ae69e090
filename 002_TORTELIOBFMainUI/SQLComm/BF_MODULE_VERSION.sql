-- BarrierFrame SQLComm: BF_MODULE_VERSION, the version of each module of a product on a computer.
CREATE TABLE IF NOT EXISTS bf_module_version (
	computer_id			varchar(10)		NOT NULL,
	product_id			integer			NOT NULL,
	module_name			varchar(255)	NOT NULL,
	module_version		varchar(64),
	PRIMARY KEY (computer_id, product_id, module_name)
);
