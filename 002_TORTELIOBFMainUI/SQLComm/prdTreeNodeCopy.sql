-- BarrierFrame SQLComm: prdTreeNodeCopy(UID, type, target UID, target type, parent UID, parent type), called when
-- an object is copied in the organisation tree (types as prdTreeNodeMove; computers are not copied).
-- A department or class is copied with new UIDs (fncCopyDepartment, fncCopyClass); a user is added to the
-- target and stays where it was. Returns NULL on success, else the reason (nothing is changed then).
CREATE OR REPLACE FUNCTION prdTreeNodeCopy(strMove varchar, nMove integer, strTarget varchar, nTarget integer,
	strMoveParent varchar, nMoveParent integer)
RETURNS varchar
LANGUAGE plpgsql AS $$
DECLARE
	strFromDep	varchar(10);
	strToDep	varchar(10);
BEGIN
	IF nTarget = 4 THEN
		SELECT dep_uid INTO strToDep FROM bf_class_m WHERE class_id = strTarget;
	ELSE
		strToDep := strTarget;
	END IF;
	IF nMoveParent = 4 THEN
		SELECT dep_uid INTO strFromDep FROM bf_class_m WHERE class_id = strMoveParent;
	ELSE
		strFromDep := strMoveParent;
	END IF;

	IF nMove = 3 AND nTarget IN (2, 3) THEN
		PERFORM fncCopyDepartment(strMove, strTarget);

	ELSIF nMove = 4 AND nTarget IN (2, 3) THEN
		PERFORM fncCopyClass(strMove, strTarget);

	ELSIF nMove = 5 AND nTarget IN (2, 3, 4) AND strToDep IS NOT NULL THEN
		IF NOT EXISTS (SELECT 1 FROM us_member_m WHERE mbr_uid = strMove) THEN
			-- source not found
			RETURN U&'\79FB\52D5\5143\304C\898B\3064\304B\308A\307E\305B\3093: ' || strMove;
		END IF;
		IF nTarget = 4 THEN
			INSERT INTO bf_class_user_m (class_id, mbr_uid) VALUES (strTarget, strMove) ON CONFLICT DO NOTHING;
		END IF;
		PERFORM fncAttachMember(strMove, strFromDep, strToDep, true);

	ELSE
		-- cannot be copied
		RETURN U&'\30B3\30D4\30FC\3067\304D\306A\3044\7A2E\985E\3067\3059';
	END IF;

	RETURN NULL;
EXCEPTION WHEN OTHERS THEN
	RETURN SQLERRM;
END $$;
