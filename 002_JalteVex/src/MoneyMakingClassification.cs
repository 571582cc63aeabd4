/*
 * Serializable money-making grades from ruinous (0) up to goldMine (4).
 */
using System;

  [Serializable]
  public enum MoneyMakingClassification
  {
      ruinous,
      costly,
      brakeEven,
      profitable,
      goldMine
  }
