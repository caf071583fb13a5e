/*
 * Result codes a server reply can carry; CODE_SUCCESS is 1, the only value
 * ResponseData_Base.isSuccess treats as success.
 */
namespace ElveVia {
  /// <summary>
  /// サーバーの応答情報.
  /// </summary>
  public class HttpResponse {
    public const int CODE_SUCCESS            =   1;
    public const int CODE_NETWORK_ERROR      =   10;
    public const int CODE_UNKNOWN_ERROR      =   100;
    public const int CODE_NOT_IMPLEMENTED    =   101;
    public const int CODE_DB_PREPARE_ERROR   =   201;
    public const int CODE_DB_EXECUTE_ERROR   =   202;
    public const int CODE_401                =   401;
  }
}
