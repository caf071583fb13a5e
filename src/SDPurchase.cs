/*
 * Stores purchase receipts for saving: OrderReceipt is a serializable record of product, order,
 * receipt and signature strings, and SDPurchase keeps them in a dictionary under SaveDataBase.
 */
using System.Collections.Generic;
using System;

using UnityEngine;


//!< Json型検討版.
[System.Serializable]
public class OrderReceipt {
  public string productId;
  public string orderId;
  public string receipt;
  public string signature;
  /// <summary>
  /// Sets every field to empty rather than null.
  /// </summary>
  public OrderReceipt() {
    productId  =   string.Empty; 
    orderId    =   string.Empty;
    receipt    =   string.Empty; 
    signature  =   string.Empty;
  }
  public OrderReceipt( string pro , string order , string rec , string sig ) {
    productId  =   pro; 
    orderId    =   order;
    receipt    =   rec; 
    signature  =   sig;
  }
}

public class SDPurchase : SaveDataBase {
  public Dictionary<string, OrderReceipt> restore = new Dictionary<string, OrderReceipt>();
}
