-- BarrierFrame SQLComm: BF_PRIORITY_M, the priorities: 1 low, 2 middle, 3 high.
CREATE TABLE IF NOT EXISTS bf_priority_m (
	priority_id			integer			NOT NULL,
	priority_name		varchar(20)		NOT NULL,
	PRIMARY KEY (priority_id)
);

INSERT INTO bf_priority_m (priority_id, priority_name)
	VALUES (1, U&'\4F4E'), (2, U&'\4E2D'), (3, U&'\9AD8')
	ON CONFLICT DO NOTHING;
