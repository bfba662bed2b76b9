/// <summary>
/// A component whose licence the host hands in; it is told when its licence has changed.
/// </summary>
internal interface ILicensable
{
	void OnLicenceChanged(Licence licence);
}
