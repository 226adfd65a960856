namespace valreza.CaptureThis.Common.Lookup
{
  public static class PriorizationTypeExtension
  {
    /// <summary>
    /// Prüft, ob das Element nach oben muss.
    /// </summary>
    /// <param name="priorizationType"></param>
    /// <returns></returns>
    public static bool IsUp(this PriorizationType priorizationType)
    {
      if (priorizationType == PriorizationType.Top)
        return true;
      if (priorizationType == PriorizationType.Up)
        return true;
      return false;
    }

    /// <summary>
    /// Prüft, ob das Element nach unten muss.
    /// </summary>
    /// <param name="priorizationType"></param>
    /// <returns></returns>
    public static bool IsDown(this PriorizationType priorizationType)
    {
      if (priorizationType == PriorizationType.Bottom)
        return true;
      if (priorizationType == PriorizationType.Down)
        return true;
      return false;
    }
  }
}
