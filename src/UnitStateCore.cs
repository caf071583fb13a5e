using UnityEngine;

/// <summary>
/// ユニットモデルのステート管理の基底
/// モデルのAnimatorと同じオブジェクトに付き、アニメーションイベントを受ける
/// </summary>
public class UnitStateCore : MonoBehaviour
{
}
