-- MRR_RuleGetMRRReportsList: one page of the MRRReports rows of a status and report type whose
-- ModifiedByUserName, ItemName, ItemCode, ItemClass, AssetSerial or Vendor contains the search text
-- (all rows when it is empty), ordered by a column of the answer (Id when none) in the given direction.
-- Pages start at 1. Created at start, after the schema (Program.cs).
CREATE OR REPLACE FUNCTION "MRR_RuleGetMRRReportsList"(p_status integer, p_search text, p_type text, p_orderby text, p_orderdir text, p_page integer, p_size integer)
RETURNS TABLE ("Id" bigint, "AssetSerial" citext, "Status" integer, "CreatedDate" timestamp, "ModifiedDate" timestamp,
    "ItemCode" citext, "ItemName" citext, "ItemClass" citext, "Vendor" citext, "CategoryId" bigint,
    "CreatedById" bigint, "CreatedByUserName" citext, "ModifiedById" bigint, "IsDeleted" boolean)
LANGUAGE plpgsql AS $fn$
BEGIN
    RETURN QUERY EXECUTE format($q$
        SELECT r."ReportId" AS "Id", r."AssetSerial", r."Status", r."CreatedDate", r."ModifiedDate",
            r."ItemCode", r."ItemName", r."ItemClass", r."Vendor", r."CategoryId",
            r."CreatedBy" AS "CreatedById", u."Name" AS "CreatedByUserName", r."ModifiedBy" AS "ModifiedById", NOT r."IsValid" AS "IsDeleted"
        FROM "MRRReports" r LEFT JOIN "Registrations" u ON u."RegistrationID" = r."CreatedBy"
        WHERE r."Status" = $1 AND r."ReportType" IS NOT DISTINCT FROM $3
            AND (coalesce($2, '') = '' OR r."ModifiedByUserName" LIKE '%%' || $2 || '%%' OR r."ItemName" LIKE '%%' || $2 || '%%'
                OR r."ItemCode" LIKE '%%' || $2 || '%%' OR r."ItemClass" LIKE '%%' || $2 || '%%'
                OR r."AssetSerial" LIKE '%%' || $2 || '%%' OR r."Vendor" LIKE '%%' || $2 || '%%')
        ORDER BY %I %s
        OFFSET ($4 - 1) * $5 LIMIT $5$q$,
        coalesce(nullif(p_orderby, ''), 'Id'), CASE WHEN lower(p_orderdir) = 'desc' THEN 'DESC' ELSE 'ASC' END)
    USING p_status, p_search, p_type, p_page, p_size;
END
$fn$;
