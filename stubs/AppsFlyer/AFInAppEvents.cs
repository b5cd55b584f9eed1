// Stands in for the AppsFlyer SDK's AFInAppEvents: the names of its predefined events and event values.
public class AFInAppEvents
{
	public const string LOGIN = "af_login";
	public const string TUTORIAL_COMPLETION = "af_tutorial_completion";
	public const string PURCHASE = "af_purchase";
	public const string CONTENT_ID = "af_content_id";
	public const string CONTENT_TYPE = "af_content_type";
	public const string REVENUE = "af_revenue";
	public const string CURRENCY = "af_currency";
}
