/*
 * Turns a UIButton's input on or off together with its 3D collider, or with its 2D collider when
 * it has no 3D one.
 */
using UnityEngine;

public static class UIButtonExtension
{   
    public static void EnabledCollider( this UIButton self , bool value)
    {
        if( null != self )
        {
            // Step order matters. When disabling, the button is switched off before its collider;
            // when enabling, it is switched on after the collider. At no point in this method is
            // the button enabled while its collider is still off.
            if( !value )
            {
                self.enabled = value;
            }
            
		    // collider 有効範囲を変更
        	Collider collider = self.collider ;
        	
        	if( null != collider )
        	{
        	    collider.enabled = value;
        	}
        	else 
        	{
        	    // 2Dコライダー
        		Collider2D collider2D = self.gameObject.GetComponent< Collider2D >();
        
        		if( null != collider2D )
        		{
        			collider2D.enabled = value;
        		}
        	}
        	
            if( value )
            {
                self.enabled = value;
            }
        }	
    }
}
