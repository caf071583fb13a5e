/*
 * Turns a store SKU record into a product with its id, title, description and a numeric price
 * parsed from the price text.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System;

public class ProductInfo
{
    public ProductInfo( GoogleSkuInfo sku )
    {
        // Removes every character outside 0x01 to 0x7E, such as a full-width currency sign, before
        // parsing.
        string str =  Regex.Replace(sku.price, @"[^\x01-\x7E]", string.Empty); 
        CultureInfo culInfo = new CultureInfo(CultureInfo.CurrentCulture.ToString());

        // NumberStyles.Any accepts currency symbols, group separators and signs, so "$1,200.00"
        // under an English culture gives 1200; text that still is not a number makes float.Parse
        // throw a FormatException.
        float dec =  float.Parse (str, NumberStyles.Any, culInfo);

        productId = sku.productId;
        name = sku.title;
        description = sku.description;
        price = dec;
    }

    public string productId
    {
        get;
        private set;
    }
    public string name
    {
        get;
        private set;
    }
    public string description
    {
        get;
        private set;
    }
    public float price
    {
        get;
        private set;
    }
    public override string ToString()
    {
        return productId.ToString() + " Name:" + name + " Price " + price + "\n" + description;
    }
   
}
