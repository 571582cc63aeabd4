/*
 * Serializable maintenance grades from nonExisting (0) up to good (4).
 */
using System;

  [Serializable]
  public enum MaintenanceClassification
  {
      nonExisting,
      basic,
      normal,
      decent,
      good
  }
