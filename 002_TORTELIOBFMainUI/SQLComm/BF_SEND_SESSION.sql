-- BarrierFrame SQLComm: BF_SEND_SESSION, one delivery (SEND_TYPE 1 all policies, 2 files, 3 temporary policy,
-- 4 command, 5 sub-manager settings, 6 status update). The console gives the next ID itself.
CREATE TABLE IF NOT EXISTS bf_send_session (
	send_session_id		integer			NOT NULL,
	send_file_name		varchar(256),
	send_start_date		timestamp(3),
	all_send_end_date	timestamp(3),
	all_send_end_flag	integer			NOT NULL DEFAULT 0,
	send_cancel			integer			NOT NULL DEFAULT 0,
	send_type			integer			NOT NULL,
	send_can_cancel		integer			DEFAULT 0,
	PRIMARY KEY (send_session_id)
);
