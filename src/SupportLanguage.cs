/// <summary>
/// Languages in TB_STRING column order; ToString() of each value is the column name, so the 12
/// values must stay 0-11 and lower case.
/// </summary>
public enum SupportLanguage {
	kr = 0,
	en,
	jp,
	cn,
	tw,
	vn,
	th,
	ru,
	id,
	es,
	pt,
	tr,
}
