/// <summary>The store the app was installed from; None off Android.</summary>
public enum AndroidStorefronts
{
	None,
	Google,
	Amazon
}
