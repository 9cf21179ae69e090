-- BarrierFrame SQLComm: BF_CLIENT_MODULE, when a computer last reported its modules.
CREATE TABLE IF NOT EXISTS bf_client_module (
	computer_id			varchar(10)		NOT NULL,
	updatetime			timestamp(3),
	PRIMARY KEY (computer_id)
);
