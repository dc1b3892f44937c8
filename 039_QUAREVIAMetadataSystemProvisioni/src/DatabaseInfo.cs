/*
 * Plain data holder with five public string fields, no validation or behavior.
 */
namespace QUAREVIA.Metadata.System.Provisioning.DB {

public class DatabaseInfo {

  public string Server;

  public string Catalog;

  public string LocationName;

  public string LocationDescription;

  public string IpAddress;

}

}
