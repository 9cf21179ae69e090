-- BarrierFrame SQLComm: BF_SEND_CONTENT, the files or the policy a delivery carries.
CREATE TABLE IF NOT EXISTS bf_send_content (
	send_session_id		integer			NOT NULL,
	send_file_name		varchar(1024),
	excec_flag			integer,
	file_recv_path		varchar(1024),
	file_order			integer,
	update_time			timestamp(3),
	file_size			bigint,
	file_version		varchar(64)
);
