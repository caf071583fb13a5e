/*
 * Acts as the court's outer wall trigger. Each frame a collider enters or stays inside, CurbCheck
 * looks up its BattleUnit and, if that unit is in the infield, calls CurbProcess when the unit's
 * curb type is HIT_BACK or its force move type is CURB_DEFINED. The other listed force move types
 * are ignored, and any unlisted one is logged as an error.
 */
using UnityEngine;
using Battle;

public class BattleOuterWall : ElveVia.CMNBehaviour
{
    private void OnTriggerEnter(Collider _col)
    {
        CurbCheck( _col );
    }

    private void OnTriggerStay(Collider _col)
    {
        CurbCheck( _col );
    }

    private void OnTriggerExit(Collider _col)
    {
    }

    private void CurbCheck( Collider _col )
    {
        BattleUnit unit = _col.GetComponent<BattleUnit>();
        // A collider with no BattleUnit is logged and skipped.
        if (unit == null)
        {
            BattleDebug.LogError("unit == null");
            return;
        }

        // Only units marked as infield can bounce off the wall.
        if (unit.infield == false)
        {
            return;
        }
          
        // 跳ね返る
        switch (unit.curbType)
        {
            case CurbType.HIT_BACK:
                unit.CurbProcess(); 
                break;

            default:
                {
                    // When the curb type is not HIT_BACK, the unit's current forced movement
                    // decides whether it bounces.
                    switch (unit.forceMoveType)
                    {
                        // 跳ね返る
                        case ForceMoveType.CURB_DEFINED:
                            unit.CurbProcess(); 
                            break;

                        case ForceMoveType.CATCH_BACK:
                        case ForceMoveType.NONE:
                        case ForceMoveType.HIT_AERIAL_TORNADO_ON:
                        case ForceMoveType.HIT_AERIAL_TORNADO_OFF:
                        case ForceMoveType.RECEIVE_BACK:
                        case ForceMoveType.PASS_CUT:
                            break;

                        default:
                            BattleDebug.LogError("unit.forceMoveType: " + unit.forceMoveType);
                            break;
                    }
                }
                break; 
        }
                

    }     
        
}
