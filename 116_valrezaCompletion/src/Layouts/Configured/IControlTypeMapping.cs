namespace valreza.Completion.Layouts.Configured {

/// <summary>
/// A mapping from an assigned 4WIN control type to the CaptureThis control which should be selected in its place.
/// </summary>
public interface IControlTypeMapping
{
   /// <summary>
   /// Given a control type name, transform it into the name of the corresponding CaptureThis control or return the original control name if no corresponding name was found.
   /// </summary>
   /// <param name="typeName">The control type to transform</param>
   /// <returns>The corresponding CaptureThis control name</returns>
   string Transform(string typeName);
}
}
