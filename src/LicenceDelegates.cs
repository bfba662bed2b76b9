using System.Collections.Generic;

/// <summary>
/// Asks the host whether a response is accepted; online is true when it came from the server.
/// </summary>
internal delegate bool ParseLicenceResponse(string response, Licence licence, bool online, object context);

/// <summary>
/// Runs the licence work of a wizard step, for example the deactivation of the selection.
/// </summary>
internal delegate void LicenceUpdateCallback(Licence licence, object context);

/// <summary>
/// Lists the registered serial numbers with their products, narrowed by the criteria if given.
/// </summary>
internal delegate void RegisteredProductsCallback(string criteria, out IDictionary<string, IList<Licence.LicenceFeature>> products, object context);
