-- BarrierFrame SQLComm: BF_SUBMANAGER_M, the main manager (MAIN_FLAG 1) and the sub-managers (MAIN_FLAG 0),
-- one row for each network a sub-manager manages: network ID, managing IP address, mask bits and
-- network address, as the network settings dialog edits them ("NetID,IP,Mask,MgrIP").
CREATE TABLE IF NOT EXISTS bf_submanager_m (
	computer_id			varchar(10)		NOT NULL,
	main_flag			integer			NOT NULL DEFAULT 0,
	network_id			integer,
	net_ip				varchar(15),
	net_mask			integer,
	net_mgrip			varchar(15)
);
