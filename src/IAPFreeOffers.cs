using System;
using UnityEngine;

/// <summary>
/// Has no members; other scripts only send messages to objects that carry it.
/// </summary>
[Serializable]
public class IAPFreeOffers : MonoBehaviour
{
}
