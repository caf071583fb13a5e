/*!
  ポーリングリクエスト時の管理用変数
*/

public class PollingRequest {
  public object param;            //!< 送信データ
  /// <summary>
  /// Set true on send; PollingCore waits until the response side sets it back to false.
  /// </summary>
  public bool isRequest;          //!< True リクエスト中
  /// <summary>
  /// Checked before sending and after each response, so polling stops at the next check.
  /// </summary>
  public bool isFinish;           //!< True キャンセルする
    
  /*!
    @brief コンスト
    @param pram リクエスト内容
    @param _isRequest true:リクエスト済み false:未リクエスト
  */
  public PollingRequest( object _param , bool _isRequest ) {
    param      = _param;
    isRequest  = _isRequest;
    isFinish   = false;
  }
}
