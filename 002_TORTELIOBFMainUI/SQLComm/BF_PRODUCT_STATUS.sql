-- BarrierFrame SQLComm: BF_PRODUCT_STATUS, per computer and product the engine state and the policy in use,
-- as the engine reports them (shown in the console's product columns).
CREATE TABLE IF NOT EXISTS bf_product_status (
	computer_id			varchar(10)		NOT NULL,
	product_id			integer			NOT NULL,
	engine_status		varchar(64),
	policy_in_use		varchar(255),
	PRIMARY KEY (computer_id, product_id)
);
