-- BarrierFrame SQLComm: BF_NUMBERING, the last number given to a class and to a computer ID.
CREATE TABLE IF NOT EXISTS bf_numbering (
	numbering_key		varchar(20)		NOT NULL,
	last_number			integer			NOT NULL DEFAULT 0,
	PRIMARY KEY (numbering_key)
);

INSERT INTO bf_numbering (numbering_key, last_number) VALUES ('CLASS_ID', 1), ('COMPUTER_ID', 1) ON CONFLICT DO NOTHING;
