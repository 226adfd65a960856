using System;

namespace valreza.CompletionV2.WinForm.Events;

/// <summary>
/// Delegate to draw Regions on Viewer
/// </summary>
public delegate void DrawRegionsOnViewerEventHandler(object sender, DrawRegionsOnViewerEventArgs e);
