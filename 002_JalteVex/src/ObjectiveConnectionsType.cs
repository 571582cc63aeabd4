  /// <summary>
  /// Connection filters for objectives; all is 0, the zero default.
  /// </summary>
  public enum ObjectiveConnectionsType
  {
      all,
      shortHaul,
      mediumHaul,
      longHaul,
      moneyMaking,
      moneyLosing,
      relativePopular,
      relativeUnpopular
  }
