-- BarrierFrame SQLComm: BF_LOG_CATEGORY, the names of the log categories.
CREATE TABLE IF NOT EXISTS bf_log_category (
	category_id			integer			NOT NULL,
	category_name		varchar(20),
	PRIMARY KEY (category_id)
);

INSERT INTO bf_log_category (category_id, category_name)
	VALUES (0, U&'\30A2\30E9\30FC\30C8'), (1, U&'\30A8\30E9\30FC'), (2, U&'\8B66\544A'),
		(3, U&'\60C5\5831'), (4, U&'\30C8\30EC\30FC\30B9')
	ON CONFLICT DO NOTHING;
