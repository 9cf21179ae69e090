-- BarrierFrame SQLComm: BF_COMPUTER_M, the managed computers. The main and sub-manager machines are
-- here too, with an empty DEP_UID. CLASS_ID is '' or NULL when the computer is in no class.
CREATE TABLE IF NOT EXISTS bf_computer_m (
	computer_id			varchar(10)		NOT NULL,
	computer_name		varchar(256),
	dep_uid				varchar(10),
	login_account		varchar(255),
	ipadress			varchar(40),
	macadress			varchar(40),
	os					varchar(255),
	class_id			varchar(10),
	updatedate			timestamp(3),
	computer_status_id	integer			DEFAULT 0,
	change_flag			integer			DEFAULT 0,
	policyset_id		integer,
	priority_id			integer,
	network_id			integer,
	CONSTRAINT "PK_BF_COMPUTER_M" PRIMARY KEY (computer_id)
);
