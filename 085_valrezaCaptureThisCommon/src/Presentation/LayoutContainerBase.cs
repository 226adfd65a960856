using System.Drawing;
using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Klasse zur Definition des Aussehens von Elementen
    /// </summary>
    public abstract class LayoutContainerBase
    {
        #region Combine-Attributes
        /// <summary>
        /// Steuert, ob ein gesetztes Formular-Icon angezeigt wird 
        /// </summary>
        public bool ShowFormIcons { get; set; }

        /// <summary>
        /// Gib an, welches Icon in Formularen anstatt des Standardicon angezeigt werden soll
        /// </summary>
        public Icon FormIcon { get; set; }

        /// <summary>
        /// Der Name des Layouts
        /// </summary>
        public string Name { get; set; }
        #endregion

        #region Produktname
        /// <summary>
        /// Der Produktname 
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Der Name des zu verwendenden DevExpress-Skins
        /// </summary>
        public string DevExpressSkin { get; set; }

        #endregion

        #region Audit 109
        /// <summary>
        /// The palette in this region has no initializers, so every entry starts as Color.Empty
        /// (alpha 0) until a derived layout assigns it. A reader of an unassigned entry gets a
        /// fully transparent colour rather than an exception. Each base colour has three darker and
        /// three lighter steps. Keep the numbering so that 1 is always closest to the base, for
        /// both Darker and Lighter.
        /// </summary>
        public System.Drawing.Color BrandColorOrangeDarker1 { get; set; }
        public System.Drawing.Color BrandColorOrangeDarker2 { get; set; }
        public System.Drawing.Color BrandColorOrangeDarker3 { get; set; }
        public System.Drawing.Color BrandColorOrange { get; set; }
        public System.Drawing.Color BrandColorOrangeLighter1 { get; set; }
        public System.Drawing.Color BrandColorOrangeLighter2 { get; set; }
        public System.Drawing.Color BrandColorOrangeLighter3 { get; set; }
        /// <summary>
        /// The dark blue scale has the same seven-step shape as orange: three darker, the base,
        /// then three lighter. Adding or removing a step here without doing the same for orange and
        /// light blue breaks the symmetry that code iterating by name may rely on.
        /// </summary>
        public System.Drawing.Color BrandColorDarkBlueDarker1 { get; set; }
        public System.Drawing.Color BrandColorDarkBlueDarker2 { get; set; }
        public System.Drawing.Color BrandColorDarkBlueDarker3 { get; set; }
        public System.Drawing.Color BrandColorDarkBlue { get; set; }
        public System.Drawing.Color BrandColorDarkBlueLighter1 { get; set; }
        public System.Drawing.Color BrandColorDarkBlueLighter2 { get; set; }
        public System.Drawing.Color BrandColorDarkBlueLighter3 { get; set; }
        /// <summary>
        /// The light blue scale is the last of the three colours that have darker steps. The
        /// colours from green onwards only have lighter steps.
        /// </summary>
        public System.Drawing.Color BrandColorLightBlueDarker1 { get; set; }
        public System.Drawing.Color BrandColorLightBlueDarker2 { get; set; }
        public System.Drawing.Color BrandColorLightBlueDarker3 { get; set; }
        public System.Drawing.Color BrandColorLightBlue { get; set; }
        public System.Drawing.Color BrandColorLightBlueLighter1 { get; set; }
        public System.Drawing.Color BrandColorLightBlueLighter2 { get; set; }
        public System.Drawing.Color BrandColorLightBlueLighter3 { get; set; }
        /// <summary>
        /// Green, red, yellow and grey each have only a base and three lighter steps, with no
        /// darker variants. Code that asks for a darker green, red, yellow or grey has no property
        /// to bind to.
        /// </summary>
        public System.Drawing.Color BrandColorGreen { get; set; }
        public System.Drawing.Color BrandColorGreenLighter1 { get; set; }
        public System.Drawing.Color BrandColorGreenLighter2 { get; set; }
        public System.Drawing.Color BrandColorGreenLighter3 { get; set; }
        /// <summary>
        /// The red steps follow the same Lighter1 to Lighter3 order as green.
        /// </summary>
        public System.Drawing.Color BrandColorRed { get; set; }
        public System.Drawing.Color BrandColorRedLighter1 { get; set; }
        public System.Drawing.Color BrandColorRedLighter2 { get; set; }
        public System.Drawing.Color BrandColorRedLighter3 { get; set; }
        /// <summary>
        /// The yellow steps follow the same Lighter1 to Lighter3 order as green.
        /// </summary>
        public System.Drawing.Color BrandColorYellow { get; set; }
        public System.Drawing.Color BrandColorYellowLighter1 { get; set; }
        public System.Drawing.Color BrandColorYellowLighter2 { get; set; }
        public System.Drawing.Color BrandColorYellowLighter3 { get; set; }
        /// <summary>
        /// Grey closes the palette with the same four-entry shape as green, red and yellow.
        /// </summary>
        public System.Drawing.Color BrandColorGrey { get; set; }
        public System.Drawing.Color BrandColorGreyLighter1 { get; set; }
        public System.Drawing.Color BrandColorGreyLighter2 { get; set; }
        public System.Drawing.Color BrandColorGreyLighter3 { get; set; }
        #endregion

        /// <summary>
        /// Hintergrundfarbe von DocumentMonitor Zeilen, die im Zustand Anhalten sind
        /// </summary>
        public System.Drawing.Color DocumentMonitorRowStateColorSuspended { get; set; }

        /// <summary>
        /// Hintergrundfarbe von DocumentMonitor Zeilen, die im Zustand Bereit sind
        /// </summary>
        public System.Drawing.Color DocumentMonitorRowStateColorReady { get; set; }

        /// <summary>
        /// Hintergrundfarbe von DocumentMonitor Zeilen, die im Zustand Gelöscht sind
        /// </summary>
        public System.Drawing.Color DocumentMonitorRowStateColorTrash { get; set; }

        /// <summary>
        /// Hintergrundfarbe von DocumentMonitor Zeilen, die im Zustand In Bearbeitung sind
        /// </summary>
        public System.Drawing.Color DocumentMonitorRowStateColorInProgress { get; set; }

        /// <summary>
        /// Hintergrundfarbe von DocumentMonitor Zeilen, die Fehler enthalten
        /// </summary>
        public System.Drawing.Color DocumentMonitorRowStateColorError { get; set; }

        /// <summary>
        /// Hintergrundfarbe von DocumentMonitor Zeilen, die im Zustand Exportiert sind
        /// </summary>
        public System.Drawing.Color DocumentMonitorRowStateColorExported { get; set; }

        /// <summary>
        /// Hintergrundfarbe von LookupRule Zeilen, die im Zustand Aktiv sind
        /// </summary>
        public System.Drawing.Color LookupRuleStateColorActive { get; set; }

        /// <summary>
        /// Hintergrundfarbe von LookupRule Zeilen, die im Zustand Deaktiviert sind
        /// </summary>
        public System.Drawing.Color LookupRuleStateColorDeactivated { get; set; }

        /// <summary>
        /// Hintergrundfarbe von LookupRule Zeilen, die im Zustand Fehlerhaft sind
        /// </summary>
        public System.Drawing.Color LookupRuleStateColorError { get; set; }

        /// <summary>
        /// Hintergrundfarbe von LookupRule Zeilen, die im Zustand Gelöscht sind
        /// </summary>
        public System.Drawing.Color LookupRuleStateColorTrash { get; set; }

        /// <summary>
        /// Gibt die Maskierungsfarbe an
        /// </summary>
        public System.Drawing.Color TransparencyMasking { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe des Kontext-Menü-Segmentes 
        /// </summary>
        public Color ContextBGColor { get; set; }

        /// <summary>
        /// Die Vordergundfarbe im Kontext-Menü-Segment 
        /// </summary>
        public Color ContextFGColor { get; set; }

        /// <summary>
        /// Die Primärarbe der Anwendung 
        /// </summary>
        public Color PrimaryColor { get; set; }

        /// <summary>
        /// Die Sekundärfarbe für z.B. mehrzeilige Listen, Datagrids, TreeView, ...
        /// </summary>
        public Color SecondaryColor { get; set; }

        /// <summary>
        /// Die Dritte Farbe (wird für Tabs oder dergleichen benötigt)
        /// </summary>
        public Color TertiaryColor { get; set; }

        /// <summary>
        /// Die Steuerelementfarbe zur Bestimmung der Hintergrundfarbe der Standardsteuerelemente, 
        /// diese gilt auf dem gesamten Layout, Ausnahme: die Hintergrundfarbe der Toolstripelemente
        /// </summary>
        public Color DefaultControlBackground { get; set; }

        /// <summary>
        /// Die Textfarbe der Standardsteuerelemente
        /// </summary>
        public Color DefaultControlText { get; set; }

        /// <summary>
        /// Den Pfad des Bildes, welches hinter der Statuszeile eingeblendet wird
        /// </summary>
        public string HeadlineImagePath { get; set; }

        /// <summary>
        /// Das Bild welches hinter der Statuszeile eingeblendet wird
        /// </summary>
        public Image HeadlineImage { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe der Statuszeile
        /// </summary>
        public Color HeadlineBGColor { get; set; }

        /// <summary>
        /// Die Vordergrundfarbe der Statuszeile
        /// </summary>
        public Color HeadlineFGColor { get; set; }

        /// <summary>
        /// Farbe für gerade Listenzeile
        /// </summary>
        public Color AlternatingEvenControls { get; set; }

        /// <summary>
        /// Farbe für ungerade Listenzeile
        /// </summary>
        public Color AlternatingOddControls { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe für Navigationselemente usw.
        /// wenn sie im Vordergrund stehen
        /// </summary>
        public Color ActveElementBackgroundColor { get; set; }

        #region Specialcolors

        #region Trainingsfarben (Grundeinstellung)
        /// <summary>
        /// Grau
        /// </summary>
        public Color Training_Gray { get; set; }

        /// <summary>
        /// Grün
        /// </summary>
        public Color Training_Green { get; set; }

        /// <summary>
        /// Gelb
        /// </summary>
        public Color Training_Yellow { get; set; }

        /// <summary>
        /// Rot
        /// </summary>
        public Color Training_Red { get; set; }
        #endregion

        #region Statusfarben
        /// <summary>
        /// Rot
        /// </summary>
        public Color Admin_Red { get; set; }

        /// <summary>
        /// Gelb
        /// </summary>
        public Color Admin_Yellow { get; set; }

        /// <summary>
        /// Grün
        /// </summary>
        public Color Admin_Green { get; set; }

        #endregion

        #region Trainigsfarben falls Admin/Trainingsticker hinzugefügt 
        /// <summary>
        /// Farbe, falls von Training erkannt aber im Regelwerk falsch angelernt
        /// </summary>
        public Color ColorsForTraining_RecognizedByTraining { get; set; }
        /// <summary>
        /// Farbe falls im Regelwerk falsch zugeordnet
        /// </summary>
        public Color ColorsForTraining_Wrong { get; set; }
        /// <summary>
        /// Farbe, falls Wert in Dokument vorhanden, aber nicht erkannt  
        /// </summary>
        public Color ColorsForTraining_TrainedOnThisDocument { get; set; }
        /// <summary>
        /// Farbe, falls Wert sehr unsicher  erkannt wurde 
        /// </summary>
        public Color ColorsForTraining_Unsafe { get; set; }
        /// <summary>
        /// Farbe, falls Wert gar nicht im Dokument, aber trotzdem in Daten 
        /// </summary>        
        public Color ColorsForTraining_None { get; set; }
        /// <summary>
        /// Farbe, falls Wert sicher erkannt oder vom Benutzer bestätigt wurde (hellgrün wie Admin_Green)
        /// </summary>
        public Color ColorsForTraining_Green { get; set; } = Color.FromArgb(200, 232, 181);

        #endregion

        /// <summary>
        /// Die aktive Hintergrundfarbe für ListSwitcher
        /// </summary>
        public Color ListSwitcherBackgroundColorActive { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe für ListSwitcher
        /// </summary>
        public Color ListSwitcherBackgroundColorInactive { get; set; }


        #endregion 

        /// <summary>
        /// Die Vordergrundfarbe, die Dunkel auf Hell, in Listen verwendet 
        /// </summary>
        public Color FontDark { get; set; }

        /// <summary>
        /// Die Vordergrundfarbe, die Hell auf Dunkel, in Grids verwendet 
        /// </summary>
        public Color FontBright { get; set; }

        /// <summary>
        /// Die Textfarbe inaktiver Elemente 
        /// </summary>
        public Color FontInactive { get; set; }

        /// <summary>
        /// Die Vordergrundfarbe der aktiven Tabs 
        /// </summary>
        public Color CommonTabActiveFont { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe der aktiven Tabs 
        /// </summary>
        public Color CommonTabActiveBackground { get; set; }

        /// <summary>
        /// Die Rahmenfarbe der aktiven Tabs 
        /// </summary>
        public Color CommonTabActiveBorder { get; set; }

        /// <summary>
        /// Die Vordergrundfarbe der inaktiven Tabs 
        /// </summary>
        public Color CommonTabInactiveFont { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe der inaktiven Tabs 
        /// </summary>
        public Color CommonTabInactiveBackground { get; set; }

        /// <summary>
        /// Die Rahmenfarbe der inaktiven Tabs 
        /// </summary>
        public Color CommonTabInactiveBorder { get; set; }

        /// <summary>
        /// Die Vordergrundfarbe der Label
        /// </summary>
        public Color FieldLabeFont { get; set; }

        /// <summary>
        /// Die Vordergrundfarbe der Input-Felder
        /// </summary>
        public Color FieldInputFont { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe der Input-Felder
        /// </summary>
        public Color FieldInpoutBackground { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe für Funktionspanels im Allgemeinen
        /// </summary>
        public Color DefaultPanelBackground { get; set; }

        /// <summary>
        /// Die Hintergrundfarbe für Navigationspanels für den Navigationsbereich im Suchformular
        /// </summary>
        public Color NavigationPanelBackgroud { get; set; }

        /// <summary>
        /// Die Vordergrundfarbe für Navigationspanels für den Navigationsbereich im Suchformular
        /// </summary>
        public Color NavigationPanelForegroud { get; set; }

        /// <summary>
        /// Navigations-Pfeil für den Navigationsbereich im Suchformular
        /// </summary>
        public Bitmap NavigationIcon { get; set; }

        /// <summary>
        /// Sortier-Icon
        /// </summary>
        public Bitmap SortIcon { get; set; }

        /// <summary>
        /// Viewer Zoom Out Icon
        /// </summary>
        public Bitmap ViewerZoomOutIcon { get; set; }

        /// <summary>
        /// Viewer Zoom In Icon
        /// </summary>
        public Bitmap ViewerZoomInIcon { get; set; }

        /// <summary>
        /// Viewer Best Icon
        /// </summary>
        public Bitmap ViewerBestFitIcon { get; set; }
        /// <summary>
        /// Viewer View Fit
        /// </summary>
        public Bitmap ViewerViewFitIcon { get; set; }

        /// <summary>
        /// Viewer Rotate
        /// </summary>
        public Bitmap ViewerRotateLeftIcon { get; set; }

        /// <summary>
        /// Viewer Rotate Right
        /// </summary>
        public Bitmap ViewerRotateRightIcon { get; set; }

        /// <summary>
        /// Viewer Previous Page Icon
        /// </summary>
        public Bitmap ViewerPrevPageIcon { get; set; }

        /// <summary>
        /// Viewer Next Page Icon
        /// </summary>
        public Bitmap ViewerNextPageIcon { get; set; }


        /// <summary>
        /// Viewer Save Icon
        /// </summary>
        public Bitmap ViewerSaveIcon { get; set; }


        /// <summary>
        /// Allgemeines Icon zum Bewegen nach links
        /// </summary>
        public Bitmap ArrowMoveLeftIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon zum Bewegen nach rechts
        /// </summary>
        public Bitmap ArrowMoveRightIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon zum Bewegen nach oben
        /// </summary>
        public Bitmap ArrowMoveUpIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon zum Bewegen nach unten
        /// </summary>
        public Bitmap ArrowMoveDownIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon zum Bewegen nach ganz unten
        /// </summary>
        public Bitmap ArrowMoveBottomIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon zum Bewegen nach ganz oben
        /// </summary>
        public Bitmap ArrowMoveTopIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon für Pfeil nach links
        /// </summary>
        public Bitmap ArrowLeftIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon für Pfeil nach rechts
        /// </summary>
        public Bitmap ArrowRightIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon für Pfeil nach links im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap ArrowLeftDisabledIcon { get; set; }

        /// <summary>
        /// Allgemeines Icon für Pfeil nach rechts im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap ArrowRightDisabledIcon { get; set; }

        /// <summary>
        /// Großes Icon für Info
        /// </summary>
        public Bitmap InfoIconBig { get; set; }

        /// <summary>
        /// Großes Icon für Warnung
        /// </summary>
        public Bitmap WarningIconBig { get; set; }

        /// <summary>
        /// Großes Icon für Fehler
        /// </summary>
        public Bitmap ErrorIconBig { get; set; }

        /// <summary>
        /// Kleines Icon für Info
        /// </summary>
        public Bitmap InfoIconSmall { get; set; }

        /// <summary>
        /// Kleines Icon für Warnung
        /// </summary>
        public Bitmap WarningIconSmall { get; set; }

        /// <summary>
        /// Kleines Icon für Fehler
        /// </summary>
        public Bitmap ErrorIconSmall { get; set; }

        /// <summary>
        /// Icon für Abbrechen/Rückgängig
        /// </summary>
        public Bitmap CancelIcon { get; set; }

        /// <summary>
        /// Icon für bestätigend
        /// </summary>
        public Bitmap CheckIcon { get; set; }

        /// <summary>
        /// Icon für Neu
        /// </summary>
        public Bitmap NewIcon { get; set; }

        /// <summary>
        /// Icon für Kopieren
        /// </summary>
        public Bitmap CopyIcon { get; set; }

        /// <summary>
        /// Icon für Speichern
        /// </summary>
        public Bitmap SaveIcon { get; set; }

        /// <summary>
        /// Icon für Rückgängig
        /// </summary>
        public Bitmap RevertIcon { get; set; }

        /// <summary>
        /// Icon für Löschen
        /// </summary>
        public Bitmap DeleteIcon { get; set; }

        /// <summary>
        /// Icon für Löschen mit X
        /// </summary>
        public Bitmap DeleteXIcon { get; set; }

        /// <summary>
        /// Icon für Bearbeiten
        /// </summary>
        public Bitmap EditIcon { get; set; }

        /// <summary>
        /// Icon für Ansehen
        /// </summary>
        public Bitmap ViewIcon { get; set; }

        /// <summary>
        /// Icon für Papierkorb
        /// </summary>
        public Bitmap TrashIcon { get; set; }

        /// <summary>
        /// Icon für Papierkorb
        /// </summary>
        public Bitmap TrashIcon_Small { get; set; }

        /// <summary>
        /// Icon für Papierkorb im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap TrashIconDisabled { get; set; }

        /// <summary>
        /// Icon für Neu im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap NewIconDisabled { get; set; }

        /// <summary>
        /// Icon für Kopieren im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap CopyIconDisabled { get; set; }

        /// <summary>
        /// Icon für Speichern im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap SaveIconDisabled { get; set; }

        /// <summary>
        /// Icon für Rückgängig im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap RevertIconDisabled { get; set; }

        /// <summary>
        /// Icon für Löschen im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap DeleteIconDisabled { get; set; }


        /// <summary>
        /// Icon für Plus 
        /// </summary>
        public Bitmap AddIcon { get; set; }


        /// <summary>
        /// Icon für Plus im Zustand "Deaktiviert"
        /// </summary>
        public Bitmap AddIconDisabled { get; set; }

        /// <summary>
        /// Icon für Plus im kleinen Format
        /// </summary>
        public Bitmap AddIcon_Small { get; set; }

        /// <summary>
        /// Icon für das Kommentarfeld im Zustand aktiv
        /// </summary>
        public Bitmap CommentIconActive { get; set; }

        /// <summary>
        /// Icon für das Kommentarfeld im Zustand Inaktiv
        /// </summary>
        public Bitmap CommentIconInactive { get; set; }

        /// <summary>
        /// Die Standard-Hintergrundfarbe für alle Buttons 
        /// </summary>
        public Color DefaultButtonBackColor { get; set; }

        /// <summary>
        /// Der Rahmenstyle für alle Standardbuttons 
        /// </summary>
        public FlatStyle DefaultButtonFlatStyle { get; set; }

        /// <summary>
        /// Die Standard-Vordergrundfarbe für alle Buttons 
        /// </summary>
        public Color DefaultButtonForeColor { get; set; }

        /// <summary>
        /// Die Standard-Rahmenfarbe für alle Buttons 
        /// </summary>
        public Color DefaultButtonBorderColor { get; set; }

        /// <summary>
        /// Each icon property in this block starts as null; nothing here loads an image. Consumers
        /// must expect null for any icon a derived layout does not set. Names follow the pattern
        /// Shape_Colour_Size, where the size suffix is 16 or 24 and the colour is Blue, Orange or
        /// White. A new icon should be added in all six combinations so callers can switch colour
        /// or size by name alone.
        /// </summary>
        public Bitmap Two_Arrows_Angle_down_Blue_16 { get; set; }
        public Bitmap Two_Arrows_Angle_down_Blue_24 { get; set; }
        public Bitmap Two_Arrows_Angle_down_Orange_16 { get; set; }
        public Bitmap Two_Arrows_Angle_down_Orange_24 { get; set; }
        public Bitmap Two_Arrows_Angle_down_White_16 { get; set; }
        public Bitmap Two_Arrows_Angle_down_White_24 { get; set; }
        /// <summary>
        /// The same six-combination rule applies here: Blue, Orange and White, each at 16 and 24.
        /// </summary>
        public Bitmap Two_Arrows_Angle_left_Blue_16 { get; set; }
        public Bitmap Two_Arrows_Angle_left_Blue_24 { get; set; }
        public Bitmap Two_Arrows_Angle_left_Orange_16 { get; set; }
        public Bitmap Two_Arrows_Angle_left_Orange_24 { get; set; }
        public Bitmap Two_Arrows_Angle_left_White_16 { get; set; }
        public Bitmap Two_Arrows_Angle_left_White_24 { get; set; }
        public Bitmap Two_Arrows_Angle_right_Blue_16 { get; set; }
        public Bitmap Two_Arrows_Angle_right_Blue_24 { get; set; }
        public Bitmap Two_Arrows_Angle_right_Orange_16 { get; set; }
        public Bitmap Two_Arrows_Angle_right_Orange_24 { get; set; }
        public Bitmap Two_Arrows_Angle_right_White_16 { get; set; }
        public Bitmap Two_Arrows_Angle_right_White_24 { get; set; }
        public Bitmap Two_Arrows_Angle_up_Blue_16 { get; set; }
        public Bitmap Two_Arrows_Angle_up_Blue_24 { get; set; }
        public Bitmap Two_Arrows_Angle_up_Orange_16 { get; set; }
        public Bitmap Two_Arrows_Angle_up_Orange_24 { get; set; }
        public Bitmap Two_Arrows_Angle_up_White_16 { get; set; }
        public Bitmap Two_Arrows_Angle_up_White_24 { get; set; }
        /// <summary>
        /// This one follows the same colour and size pattern as the arrow icons above.
        /// </summary>
        public Bitmap Two_Documents_Blue_16 { get; set; }
        public Bitmap Two_Documents_Blue_24 { get; set; }
        public Bitmap Two_Documents_Orange_16 { get; set; }
        public Bitmap Two_Documents_Orange_24 { get; set; }
        public Bitmap Two_Documents_White_16 { get; set; }
        public Bitmap Two_Documents_White_24 { get; set; }
        /// <summary>
        /// Three colours, each at 16 and 24, as above.
        /// </summary>
        public Bitmap Three_Circles_Blue_16 { get; set; }
        public Bitmap Three_Circles_Blue_24 { get; set; }
        public Bitmap Three_Circles_Orange_16 { get; set; }
        public Bitmap Three_Circles_Orange_24 { get; set; }
        public Bitmap Three_Circles_White_16 { get; set; }
        public Bitmap Three_Circles_White_24 { get; set; }
        /// <summary>
        /// The Angle and Angle_Line variants are separate properties. A Line variant exists only
        /// for down and up, not for left and right.
        /// </summary>
        public Bitmap Angle_down_Blue_16 { get; set; }
        public Bitmap Angle_down_Blue_24 { get; set; }
        public Bitmap Angle_down_Line_Blue_16 { get; set; }
        public Bitmap Angle_down_Line_Blue_24 { get; set; }
        public Bitmap Angle_down_Line_Orange_16 { get; set; }
        public Bitmap Angle_down_Line_Orange_24 { get; set; }
        public Bitmap Angle_down_Line_White_16 { get; set; }
        public Bitmap Angle_down_Line_White_24 { get; set; }
        public Bitmap Angle_down_Orange_16 { get; set; }
        public Bitmap Angle_down_Orange_24 { get; set; }
        public Bitmap Angle_down_White_16 { get; set; }
        public Bitmap Angle_down_White_24 { get; set; }
        public Bitmap Angle_left_Blue_16 { get; set; }
        public Bitmap Angle_left_Blue_24 { get; set; }
        public Bitmap Angle_left_Orange_16 { get; set; }
        public Bitmap Angle_left_Orange_24 { get; set; }
        public Bitmap Angle_left_White_16 { get; set; }
        public Bitmap Angle_left_White_24 { get; set; }
        public Bitmap Angle_right_Blue_16 { get; set; }
        public Bitmap Angle_right_Blue_24 { get; set; }
        public Bitmap Angle_right_Orange_16 { get; set; }
        public Bitmap Angle_right_Orange_24 { get; set; }
        public Bitmap Angle_right_White_16 { get; set; }
        public Bitmap Angle_right_White_24 { get; set; }
        public Bitmap Angle_up_Blue_16 { get; set; }
        public Bitmap Angle_up_Blue_24 { get; set; }
        /// <summary>
        /// The up Line variant mirrors the down Line variant at 677, in all three colours and both
        /// sizes.
        /// </summary>
        public Bitmap Angle_up_Line_Blue_16 { get; set; }
        public Bitmap Angle_up_Line_Blue_24 { get; set; }
        public Bitmap Angle_up_Line_Orange_16 { get; set; }
        public Bitmap Angle_up_Line_Orange_24 { get; set; }
        public Bitmap Angle_up_Line_White_16 { get; set; }
        public Bitmap Angle_up_Line_White_24 { get; set; }
        public Bitmap Angle_up_Orange_16 { get; set; }
        public Bitmap Angle_up_Orange_24 { get; set; }
        public Bitmap Angle_up_White_16 { get; set; }
        public Bitmap Angle_up_White_24 { get; set; }
        public Bitmap Arrow_Up_Down_Blue_16 { get; set; }
        public Bitmap Arrow_Up_Down_Blue_24 { get; set; }
        public Bitmap Arrow_Up_Down_Orange_16 { get; set; }
        public Bitmap Arrow_Up_Down_Orange_24 { get; set; }
        public Bitmap Arrow_Up_Down_White_16 { get; set; }
        public Bitmap Arrow_Up_Down_White_24 { get; set; }
        public Bitmap Check_Blue_16 { get; set; }
        public Bitmap Check_Blue_24 { get; set; }
        public Bitmap Check_Orange_16 { get; set; }
        public Bitmap Check_Orange_24 { get; set; }
        public Bitmap Check_White_16 { get; set; }
        public Bitmap Check_White_24 { get; set; }
        public Bitmap Circle_exclamation_mark_Blue_16 { get; set; }
        public Bitmap Circle_exclamation_mark_Blue_24 { get; set; }
        public Bitmap Circle_exclamation_mark_Orange_16 { get; set; }
        public Bitmap Circle_exclamation_mark_Orange_24 { get; set; }
        public Bitmap Circle_exclamation_mark_White_16 { get; set; }
        public Bitmap Circle_exclamation_mark_White_24 { get; set; }
        public Bitmap Circle_Information_Blue_16 { get; set; }
        public Bitmap Circle_Information_Blue_24 { get; set; }
        public Bitmap Circle_Information_Orange_16 { get; set; }
        public Bitmap Circle_Information_Orange_24 { get; set; }
        public Bitmap Circle_Information_White_16 { get; set; }
        public Bitmap Circle_Information_White_24 { get; set; }
        public Bitmap Collapse_Blue_16 { get; set; }
        public Bitmap Collapse_Blue_24 { get; set; }
        public Bitmap Collapse_Orange_16 { get; set; }
        public Bitmap Collapse_Orange_24 { get; set; }
        public Bitmap Collapse_White_16 { get; set; }
        public Bitmap Collapse_White_24 { get; set; }
        public Bitmap Cross_Blue_16 { get; set; }
        public Bitmap Cross_Blue_24 { get; set; }
        public Bitmap Cross_Orange_16 { get; set; }
        public Bitmap Cross_Orange_24 { get; set; }
        public Bitmap Cross_White_16 { get; set; }
        public Bitmap Cross_White_24 { get; set; }
        public Bitmap Database_Blue_16 { get; set; }
        public Bitmap Database_Blue_24 { get; set; }
        public Bitmap Database_Orange_16 { get; set; }
        public Bitmap Database_Orange_24 { get; set; }
        public Bitmap Database_White_16 { get; set; }
        public Bitmap Database_White_24 { get; set; }
        public Bitmap Document_Blue_16 { get; set; }
        public Bitmap Document_Blue_24 { get; set; }
        public Bitmap Document_Orange_16 { get; set; }
        public Bitmap Document_Orange_24 { get; set; }
        public Bitmap Document_White_16 { get; set; }
        public Bitmap Document_White_24 { get; set; }
        /// <summary>
        /// The Source icons here and below come only in the sizes 16 and 24, with no colour
        /// variant. They do not fit the Shape_Colour_Size pattern, so code that builds a name from
        /// a colour will not find them.
        /// </summary>
        public Bitmap D_Source_16 { get; set; }
        public Bitmap D_Source_24 { get; set; }
        public Bitmap Expand_Blue_16 { get; set; }
        public Bitmap Expand_Blue_24 { get; set; }
        public Bitmap Expand_Orange_16 { get; set; }
        public Bitmap Expand_Orange_24 { get; set; }
        public Bitmap Expand_White_16 { get; set; }
        public Bitmap Expand_White_24 { get; set; }
        public Bitmap Eye_closed_Blue_16 { get; set; }
        public Bitmap Eye_closed_Blue_24 { get; set; }
        public Bitmap Eye_closed_Orange_16 { get; set; }
        public Bitmap Eye_closed_Orange_24 { get; set; }
        public Bitmap Eye_closed_White_16 { get; set; }
        public Bitmap Eye_closed_White_24 { get; set; }
        public Bitmap Eye_open_Blue_16 { get; set; }
        public Bitmap Eye_open_Blue_24 { get; set; }
        public Bitmap Eye_open_Orange_16 { get; set; }
        public Bitmap Eye_open_Orange_24 { get; set; }
        public Bitmap Eye_open_White_16 { get; set; }
        public Bitmap Eye_open_White_24 { get; set; }
        /// <summary>
        /// This is a colourless Source icon, like D_Source, available only at 16 and 24.
        /// </summary>
        public Bitmap FF_Source_16 { get; set; }
        public Bitmap FF_Source_24 { get; set; }
        /// <summary>
        /// The XML Source icons are also colourless and come only at 16 and 24.
        /// </summary>
        public Bitmap XML_FF_Source_16 { get; set; }
        public Bitmap XML_FF_Source_24 { get; set; }
        public Bitmap XML_T_Source_16 { get; set; }
        public Bitmap XML_T_Source_24 { get; set; }
        public Bitmap Floppy_disk_Blue_16 { get; set; }
        public Bitmap Floppy_disk_Blue_24 { get; set; }
        public Bitmap Floppy_disk_Orange_16 { get; set; }
        public Bitmap Floppy_disk_Orange_24 { get; set; }
        public Bitmap Floppy_disk_White_16 { get; set; }
        public Bitmap Floppy_disk_White_24 { get; set; }
        public Bitmap History_Blue_16 { get; set; }
        public Bitmap History_Blue_24 { get; set; }
        public Bitmap History_Orange_16 { get; set; }
        public Bitmap History_Orange_24 { get; set; }
        public Bitmap History_White_16 { get; set; }
        public Bitmap History_White_24 { get; set; }
        /// <summary>
        /// This is a colourless Source icon, available at 16 and 24 only.
        /// </summary>
        public Bitmap I_Source_16 { get; set; }
        public Bitmap I_Source_24 { get; set; }
        public Bitmap Language_Blue_16 { get; set; }
        public Bitmap Language_Blue_24 { get; set; }
        public Bitmap Language_Orange_16 { get; set; }
        public Bitmap Language_Orange_24 { get; set; }
        public Bitmap Language_White_16 { get; set; }
        public Bitmap Language_White_24 { get; set; }
        public Bitmap Password_Blue_16 { get; set; }
        public Bitmap Password_Blue_24 { get; set; }
        public Bitmap Password_Orange_16 { get; set; }
        public Bitmap Password_Orange_24 { get; set; }
        public Bitmap Password_White_16 { get; set; }
        public Bitmap Password_White_24 { get; set; }
        public Bitmap Pen_Blue_16 { get; set; }
        public Bitmap Pen_Blue_24 { get; set; }
        public Bitmap Pen_Orange_16 { get; set; }
        public Bitmap Pen_Orange_24 { get; set; }
        public Bitmap Pen_White_16 { get; set; }
        public Bitmap Pen_White_24 { get; set; }
        public Bitmap Plus_Blue_16 { get; set; }
        public Bitmap Plus_Blue_24 { get; set; }
        public Bitmap Plus_Orange_16 { get; set; }
        public Bitmap Plus_Orange_24 { get; set; }
        public Bitmap Plus_White_16 { get; set; }
        public Bitmap Plus_White_24 { get; set; }
        public Bitmap Port_Blue_16 { get; set; }
        public Bitmap Port_Blue_24 { get; set; }
        public Bitmap Port_Orange_16 { get; set; }
        public Bitmap Port_Orange_24 { get; set; }
        public Bitmap Port_White_16 { get; set; }
        public Bitmap Port_White_24 { get; set; }
        public Bitmap Rotate_left_Blue_16 { get; set; }
        public Bitmap Rotate_left_Blue_24 { get; set; }
        public Bitmap Rotate_left_Orange_16 { get; set; }
        public Bitmap Rotate_left_Orange_24 { get; set; }
        public Bitmap Rotate_left_White_16 { get; set; }
        public Bitmap Rotate_left_White_24 { get; set; }
        public Bitmap Rotate_right_Blue_16 { get; set; }
        public Bitmap Rotate_right_Blue_24 { get; set; }
        public Bitmap Rotate_right_Orange_16 { get; set; }
        public Bitmap Rotate_right_Orange_24 { get; set; }
        public Bitmap Rotate_right_White_16 { get; set; }
        public Bitmap Rotate_right_White_24 { get; set; }
        /// <summary>
        /// This is a colourless Source icon, available at 16 and 24 only.
        /// </summary>
        public Bitmap R_Source_16 { get; set; }
        public Bitmap R_Source_24 { get; set; }
        /// <summary>
        /// The Search icon family covers plain, minus and plus, each in three colours and two
        /// sizes. The properties are not grouped in a single order, so plain Orange and White
        /// appear after the minus set.
        /// </summary>
        public Bitmap Search_Blue_16 { get; set; }
        public Bitmap Search_Blue_24 { get; set; }
        public Bitmap Search_minus_Blue_16 { get; set; }
        public Bitmap Search_minus_Blue_24 { get; set; }
        public Bitmap Search_minus_Orange_16 { get; set; }
        public Bitmap Search_minus_Orange_24 { get; set; }
        public Bitmap Search_minus_White_16 { get; set; }
        public Bitmap Search_minus_White_24 { get; set; }
        public Bitmap Search_Orange_16 { get; set; }
        public Bitmap Search_Orange_24 { get; set; }
        public Bitmap Search_plus_Blue_16 { get; set; }
        public Bitmap Search_plus_Blue_24 { get; set; }
        public Bitmap Search_plus_Orange_16 { get; set; }
        public Bitmap Search_plus_Orange_24 { get; set; }
        public Bitmap Search_plus_White_16 { get; set; }
        public Bitmap Search_plus_White_24 { get; set; }
        public Bitmap Search_White_16 { get; set; }
        public Bitmap Search_White_24 { get; set; }
        public Bitmap Server_Blue_16 { get; set; }
        public Bitmap Server_Blue_24 { get; set; }
        public Bitmap Server_Orange_16 { get; set; }
        public Bitmap Server_Orange_24 { get; set; }
        public Bitmap Server_White_16 { get; set; }
        public Bitmap Server_White_24 { get; set; }
        public Bitmap Sort_Blue_16 { get; set; }
        public Bitmap Sort_Blue_24 { get; set; }
        public Bitmap Sort_Orange_16 { get; set; }
        public Bitmap Sort_Orange_24 { get; set; }
        public Bitmap Sort_White_16 { get; set; }
        public Bitmap Sort_White_24 { get; set; }
        public Bitmap Speechbubble_Blue_16 { get; set; }
        public Bitmap Speechbubble_Blue_24 { get; set; }
        public Bitmap Speechbubble_Orange_16 { get; set; }
        public Bitmap Speechbubble_Orange_24 { get; set; }
        public Bitmap Speechbubble_White_16 { get; set; }
        public Bitmap Speechbubble_White_24 { get; set; }
        public Bitmap Trash_Blue_16 { get; set; }
        public Bitmap Trash_Blue_24 { get; set; }
        public Bitmap Trash_Orange_16 { get; set; }
        public Bitmap Trash_Orange_24 { get; set; }
        public Bitmap Trash_White_16 { get; set; }
        public Bitmap Trash_White_24 { get; set; }
        public Bitmap Turn_left_Blue_16 { get; set; }
        public Bitmap Turn_left_Blue_24 { get; set; }
        public Bitmap Turn_left_Orange_16 { get; set; }
        public Bitmap Turn_left_Orange_24 { get; set; }
        public Bitmap Turn_left_White_16 { get; set; }
        public Bitmap Turn_left_White_24 { get; set; }
        public Bitmap Turn_right_Blue_16 { get; set; }
        public Bitmap Turn_right_Blue_24 { get; set; }
        public Bitmap Turn_right_Orange_16 { get; set; }
        public Bitmap Turn_right_Orange_24 { get; set; }
        public Bitmap Turn_right_White_16 { get; set; }
        public Bitmap Turn_right_White_24 { get; set; }
        /// <summary>
        /// T_Source has an extra 16-pixel variant for the current document, placed between its 16
        /// and 24 entries. No 24-pixel counterpart exists for it.
        /// </summary>
        public Bitmap T_Source_16 { get; set; }
        public Bitmap T_Source_16_Current_Document { get; set; }
        public Bitmap T_Source_24 { get; set; }
        public Bitmap User_Blue_16 { get; set; }
        public Bitmap User_Blue_24 { get; set; }
        public Bitmap User_Orange_16 { get; set; }
        public Bitmap User_Orange_24 { get; set; }
        public Bitmap User_White_16 { get; set; }
        public Bitmap User_White_24 { get; set; }
        /// <summary>
        /// This is a colourless Source icon, available at 16 and 24 only.
        /// </summary>
        public Bitmap M_Source_16 { get; set; }
        public Bitmap M_Source_24 { get; set; }
        /// <summary>
        /// The status icons carry a meaning rather than a colour: Correct and Error. Each comes at
        /// 16 and 24 only.
        /// </summary>
        public Bitmap Status_Correct_16 { get; set; }
        public Bitmap Status_Correct_24 { get; set; }
        public Bitmap Status_Error_16 { get; set; }
        public Bitmap Status_Error_24 { get; set; }


        /// <summary>
        /// Die Farben für normale Oberfläche 
        /// </summary>
        public Color MainThemeColor { get; set; } = Color.FromArgb(255, 98, 0);

        /// <summary>
        /// Die Farben für normale Oberfläche 
        /// </summary>
        public Color MainFontColor { get; set; } = Color.FromArgb(24, 36, 89);

        /// <summary>
        /// Die Farben für normale Oberfläche 
        /// </summary>
        public Color ViewerBackcolor { get; set; } = System.Drawing.SystemColors.ControlDark;

        /// <summary>
        /// This value and the two widths below it have no initializer, so they stay 0 until a
        /// derived layout sets them. The class enforces no minimum and no sign, so a negative or
        /// zero value is stored exactly as given.
        /// </summary>
        public int DefaultPixelPerChar { get; set; }
        /// <summary>
        /// This is stored in the same unit as DefaultPixelPerChar and MinimalDataGridColumnWidth
        /// only if every layout fills the three together. The class does not check them against
        /// each other, so keep them consistent where they are assigned.
        /// </summary>
        public int MinimalValueListFormWidth { get; set; }
        /// <summary>
        /// When unset, this is 0, and a zero minimum places no lower bound on a column. Any layout
        /// that wants a real floor must assign it explicitly.
        /// </summary>
        public int MinimalDataGridColumnWidth { get; set; }

    }
}
