/*
 * Serializable happiness grades from angry (0) up to ecstasy (4).
 */
using System;

  [Serializable]
  public enum HappinessClassification
  {
      angry,
      unhappy,
      normal,
      happy,
      ecstasy
  }
