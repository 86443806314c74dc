/*
 * Enumerations for in-app purchase outcomes and purchase states, numbered from zero.
 */
using UnityEngine;

public enum GADInAppResolution
{
  RESOLUTION_SUCCESS,
  RESOLUTION_FAILURE,
  RESOLUTION_INVALID_PRODUCT,
  RESOLUTION_CANCELLED
}

public enum GooglePurchaseState
{
  PURCHASED,
  CANCELED,
  REFUNDED
}
