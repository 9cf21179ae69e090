-- BarrierFrame SQLComm: US_NUMBERING, the last number given to a company, department or member UID.
CREATE TABLE IF NOT EXISTS us_numbering (
	numbering_key		varchar(20)		NOT NULL,
	last_number			integer			NOT NULL DEFAULT 0,
	PRIMARY KEY (numbering_key)
);

INSERT INTO us_numbering (numbering_key, last_number) VALUES ('UID', 1) ON CONFLICT DO NOTHING;
