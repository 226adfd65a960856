/*
 * Builds the application's look-and-feel settings from code: colours, skin name, product name,
 * icon images and a few size numbers, all assigned in one constructor to properties that
 * `LayoutContainerBase` supplies. A static accessor holds one shared instance, creating a
 * "Default" one on first read unless a caller has already stored another. The constructor first
 * fills a brand palette, then derives the role colours (row states, headlines, buttons, training
 * marks) by reading those palette properties back. That is why the palette block must stay above
 * the role block. Icons come straight from the project's `Resources` class, with no colour logic
 * applied.
 */
using System.Drawing;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Properties;

namespace valreza.CaptureThis.Common.Presentation
{
	/// <summary>
	/// Concrete theme whose constructor alone fills every setting. Other themes can be made with
	/// `new LayoutContainer(name)` and installed through `CurrentLayoutContainer`.
	/// </summary>
	public class LayoutContainer : LayoutContainerBase
	{
		#region private Fields

		/// <summary>
		/// Backing store for the shared theme. It stays null until the first read of
		/// `CurrentLayoutContainer` or an explicit assignment.
		/// </summary>
		private static LayoutContainer _currentLayoutContainer;

		#endregion

		#region Public Properties

		/// <summary>
		/// Process-wide theme that callers read instead of holding their own instance. Reads and
		/// writes go through one static field with no locking.
		/// </summary>
		public static LayoutContainer CurrentLayoutContainer
		{
			get
			{
				// Lazy creation: the first read builds a theme named "Default". If a caller
				// assigns null, the next read builds a fresh "Default" instance rather than
				// returning null.
				if (_currentLayoutContainer == null)
					_currentLayoutContainer = new LayoutContainer("Default");

				return _currentLayoutContainer;
			}
			// Replaces the shared theme for every later reader. Objects that already copied values
			// out of the old instance keep those values.
			set { _currentLayoutContainer = value; }
		}
		#endregion

		#region Constructors

		/// <summary>
		/// The name is stored as given, with no check for null or duplicates. Every other setting
		/// is fixed, so two instances with different names hold identical values.
		/// </summary>
		public LayoutContainer(string name)

		{
			Name = name;
			ProductName = "VALREZA";

			// Skin name is passed on as a plain string; nothing here checks that a skin with this
			// name exists.
			DevExpressSkin = "TorraRo";

			// Cached once and reused for the many white backgrounds below. It is the same value as
			// `Color.White`, which some lines use directly.
			var white = Color.White;

			#region Brand color palette

			// Orange
			BrandColorOrange = ColorTranslator.FromHtml("#FF6300"); // Color: FF6300, CMYK: 0/62/100/0
			// Each lighter orange step matches a 12.5% blend toward white. Example: the blue
			// channel goes 0x00, 0x20, 0x40, 0x60, and green goes 0x63 to 0x76, 0x8A, 0x9E
			// (rounded). Changing the base orange does not update these literals.
			BrandColorOrangeLighter1 = ColorTranslator.FromHtml("#FF7620");
			BrandColorOrangeLighter2 = ColorTranslator.FromHtml("#FF8A40");
			BrandColorOrangeLighter3 = ColorTranslator.FromHtml("#FF9E60");
			// Each darker orange step scales red and green down by about 9% per step, keeping blue
			// at zero. Example: red FF, E8, D1, B9 and green 63, 5A, 51, 48, which are roughly
			// 0.91, 0.82 and 0.73 of the base.
			BrandColorOrangeDarker1 = ColorTranslator.FromHtml("#E85A00");
			BrandColorOrangeDarker2 = ColorTranslator.FromHtml("#D15100");
			BrandColorOrangeDarker3 = ColorTranslator.FromHtml("#B94800");

			// Blue
			BrandColorDarkBlue = ColorTranslator.FromHtml("#19255A"); // Color: 19255A, CMYK: 83/70/14/21
			// Dark blue variants are separate literals, not computed from `BrandColorDarkBlue`, so
			// editing the base leaves all six steps unchanged.
			BrandColorDarkBlueLighter1 = ColorTranslator.FromHtml("#213176");
			BrandColorDarkBlueLighter2 = ColorTranslator.FromHtml("#293C92");
			BrandColorDarkBlueLighter3 = ColorTranslator.FromHtml("#2E45A9");
			BrandColorDarkBlueDarker1 = ColorTranslator.FromHtml("#15204D");
			BrandColorDarkBlueDarker2 = ColorTranslator.FromHtml("#121A40");
			BrandColorDarkBlueDarker3 = ColorTranslator.FromHtml("#0E1533");
			BrandColorLightBlue = ColorTranslator.FromHtml("#C1EEFF"); // Color: C1EEFF, CMYK: 28/0/0/0
			BrandColorLightBlueLighter1 = ColorTranslator.FromHtml("#C9F0FF");
			BrandColorLightBlueLighter2 = ColorTranslator.FromHtml("#D6F3FF");
			BrandColorLightBlueLighter3 = ColorTranslator.FromHtml("#E0F7FF");
			// The darker light-blue steps keep the blue channel at FF and lower only red and
			// green, so they get more saturated rather than closer to black.
			BrandColorLightBlueDarker1 = ColorTranslator.FromHtml("#94E2FF");
			BrandColorLightBlueDarker2 = ColorTranslator.FromHtml("#67D5FF");
			BrandColorLightBlueDarker3 = ColorTranslator.FromHtml("#3BC9FF");

			// Yellow
			BrandColorYellow = ColorTranslator.FromHtml("#FFBE00"); // Color: FFBE00, CMYK: 0/24/100/0
			// Each lighter yellow step matches a 25%, 50% and 75% blend toward white. Example:
			// blue 0x00 becomes 0x40, 0x80 and 0xBF, and green 0xBE (190) becomes 0xCE (206), 0xDF
			// (223) and 0xEF (239).
			BrandColorYellowLighter1 = ColorTranslator.FromHtml("#FFCE40");
			BrandColorYellowLighter2 = ColorTranslator.FromHtml("#FFDF80");
			BrandColorYellowLighter3 = ColorTranslator.FromHtml("#FFEFBF");

			// Red
			BrandColorRed = ColorTranslator.FromHtml("#E8384D"); // Color: E8384D, CMYK: 0/76/56/5
			// Same 25/50/75% blend toward white as yellow. Example for red channel 232: 232 +
			// 23×0.25 = 237.75, stored as 0xEE (238).
			BrandColorRedLighter1 = ColorTranslator.FromHtml("#EE6A7A");
			BrandColorRedLighter2 = ColorTranslator.FromHtml("#F39CA6");
			BrandColorRedLighter3 = ColorTranslator.FromHtml("#F9CDD3");

			// Green
			BrandColorGreen = Color.FromArgb(118, 196, 73); // Color: 76C449, CMYK: 51/0/76/0
			// Green is built with `FromArgb` instead of hex strings, but the steps follow the same
			// 25/50/75% blend. Example for channel 73: 73 + 182×0.25 = 118.5 gives 119, then 164,
			// then 210.
			BrandColorGreenLighter1 = Color.FromArgb(152, 211, 119);
			BrandColorGreenLighter2 = Color.FromArgb(186, 225, 164);
			BrandColorGreenLighter3 = Color.FromArgb(221, 240, 210);

			// Grey
			BrandColorGrey = ColorTranslator.FromHtml("#B3B3B3");
			// Grey steps follow the same 25/50/75% blend: 0xB3 (179) becomes 198 (0xC6), 217
			// (0xD9) and 236 (0xEC).
			BrandColorGreyLighter1 = ColorTranslator.FromHtml("#C6C6C6");
			BrandColorGreyLighter2 = ColorTranslator.FromHtml("#D9D9D9");
			BrandColorGreyLighter3 = ColorTranslator.FromHtml("#ECECEC");

			#endregion

			// read once the palette above is set
			var yellowLighter3 = BrandColorYellowLighter3;
			// These locals copy palette values after they are assigned, so later lines can use the
			// short names. Moving them above the palette block would capture the values the base
			// held before.
			var redLighter3 = BrandColorRedLighter3;
			var greenLighter3 = BrandColorGreenLighter3;

			// Role colours start here and read palette properties back, so everything below
			// depends on the palette block having run first.
			PrimaryColor = BrandColorOrange;
			SecondaryColor = BrandColorDarkBlue;
			TertiaryColor = BrandColorLightBlue;
			// Each document-monitor row state gets the palest step of a different palette family,
			// keeping row backgrounds light enough for text drawn on them.
			DocumentMonitorRowStateColorSuspended = BrandColorOrangeLighter3;
			DocumentMonitorRowStateColorReady = BrandColorYellowLighter3;
			DocumentMonitorRowStateColorTrash = BrandColorGreyLighter3;
			DocumentMonitorRowStateColorInProgress = BrandColorLightBlueLighter3;
			DocumentMonitorRowStateColorError = BrandColorRedLighter3;
			DocumentMonitorRowStateColorExported = BrandColorGreenLighter3;
			// Lookup-rule states reuse the row-state colours by reading those properties. These
			// lines must stay after the row-state lines; reassigning a row-state colour later
			// leaves these four values unchanged.
			LookupRuleStateColorActive = DocumentMonitorRowStateColorExported;
			LookupRuleStateColorError = DocumentMonitorRowStateColorError;
			LookupRuleStateColorDeactivated = DocumentMonitorRowStateColorSuspended;
			LookupRuleStateColorTrash = DocumentMonitorRowStateColorTrash;
			DefaultControlBackground = white;
			// Default text, headline background, navigation and context foregrounds and button
			// borders all read `SecondaryColor`, so each depends on it being assigned earlier in
			// this constructor.
			DefaultControlText = SecondaryColor;
			HeadlineBGColor = SecondaryColor;
			HeadlineFGColor = Color.White;
			// No headline image by default. Code using this path sees null when this constructor
			// is used unchanged.
			HeadlineImagePath = null;
			// Odd rows use the light-blue channels (0xC1, 0xEE, 0xFF = 193, 238, 255) at alpha 20
			// out of 255, about 8% opacity. The visible tint therefore depends on what is painted
			// underneath, while even rows are plain white.
			AlternatingOddControls = Color.FromArgb(20, 193, 238, 255);
			AlternatingEvenControls = white;
			ActveElementBackgroundColor = BrandColorGreyLighter3;
			// Training colours mix palette steps of different depths: red and yellow use the third
			// lighter step, green uses the second, and the one named gray is the base light blue.
			Training_Gray = BrandColorLightBlue;
			Training_Red = redLighter3;
			Training_Yellow = yellowLighter3;
			Training_Green = BrandColorGreenLighter2;
			// Admin colours repeat the base green, yellow and red channel values as literals
			// (76C449, FFBE00, E8384D). Changing the brand palette above does not change them.
			Admin_Green = Color.FromArgb(118, 196, 73);
			Admin_Yellow = Color.FromArgb(255, 190, 0);
			Admin_Red = Color.FromArgb(232, 56, 77);
			// Two of these states use plain white, so "recognized by training" and "none" are
			// drawn identically. The other three reuse palette steps also used for training and
			// row states.
			ColorsForTraining_RecognizedByTraining = Color.White;
			ColorsForTraining_Wrong = redLighter3;
			ColorsForTraining_TrainedOnThisDocument = BrandColorLightBlueLighter3;
			ColorsForTraining_Unsafe = yellowLighter3;
			ColorsForTraining_None = Color.White;
			// Fixed literal, independent of the palette; it is not adjusted when brand colours
			// change.
			TransparencyMasking = Color.FromArgb(255, 102, 204);
			NavigationPanelBackgroud = white;
			NavigationPanelForegroud = SecondaryColor;
			ContextBGColor = white;
			ContextFGColor = SecondaryColor;
			DefaultPanelBackground = white;
			// Viewer toolbar icons reuse the same blue 16-pixel resources that are also exposed
			// below under their own names, so both properties refer to one resource entry.
			ViewerZoomOutIcon = Resources.Search_minus_Blue_16;
			ViewerZoomInIcon = Resources.Search_plus_Blue_16;
			ViewerBestFitIcon = Resources.Collapse_Blue_16;
			ViewerViewFitIcon = Resources.Expand_Blue_16;
			ViewerRotateLeftIcon = Resources.Rotate_left_Blue_16;
			ViewerRotateRightIcon = Resources.Rotate_right_Blue_16;
			ViewerPrevPageIcon = Resources.Angle_left_Blue_16;
			ViewerNextPageIcon = Resources.Angle_right_Blue_16;
			ViewerSaveIcon = Resources.floppy_disk_Blue_16;
			// Same value as `DocumentMonitorRowStateColorInProgress`, but assigned directly from
			// the palette rather than through that property.
			ViewerBackcolor = BrandColorLightBlueLighter3;
			// Move arrows use the white variants, unlike the blue viewer icons, so they assume a
			// dark or coloured background behind them.
			ArrowMoveLeftIcon = Resources.Angle_left_White_16;
			ArrowMoveRightIcon = Resources.Angle_right_White_16;
			ArrowMoveUpIcon = Resources.Angle_up_White_16;
			ArrowMoveDownIcon = Resources.Angle_down_White_16;
			ArrowMoveTopIcon = Resources.Angle_up_Line_White_16;
			ArrowMoveBottomIcon = Resources.Angle_down_Line_White_16;
			// Big and small message icons differ only in the 24 versus 16 suffix of the resource
			// chosen.
			InfoIconBig = Resources.Circle_Information_Blue_24;
			WarningIconBig = Resources.Circle_exclamation_mark_Orange_24;
			ErrorIconBig = Resources.Status_Error_24;
			InfoIconSmall = Resources.Circle_Information_Blue_16;
			WarningIconSmall = Resources.Circle_exclamation_mark_Orange_16;
			ErrorIconSmall = Resources.Status_Error_16;
			ArrowLeftIcon = Resources.Angle_left_White_16;
			ArrowRightIcon = Resources.Angle_right_White_16;
			// Both disabled arrows show the same cross image. Their enabled counterparts use
			// distinct left and right white angles.
			ArrowLeftDisabledIcon = Resources.Cross_Blue_16;
			ArrowRightDisabledIcon = Resources.Cross_Blue_16;
			// The form icon is assigned even though `ShowFormIcons` is false; code reading these
			// settings decides whether to apply it.
			FormIcon = Resources.captureThis;
			ShowFormIcons = false;
			// The normal, small and disabled add icons, and likewise the three trash icons, point
			// to the same 16-pixel resource. Giving a state its own image means changing that line
			// alone.
			AddIcon = Resources.Plus_Blue_16;
			AddIcon_Small = Resources.Plus_Blue_16;
			AddIconDisabled = Resources.Plus_Blue_16;
			TrashIcon = Resources.Trash_Blue_16;
			TrashIcon_Small = Resources.Trash_Blue_16;
			TrashIconDisabled = Resources.Trash_Blue_16;
			EditIcon = Resources.Pen_Blue_16;
			ViewIcon = Resources.Eye_open_Blue_16;
			DeleteIcon = Resources.Trash_Blue_16;
			// Only the inactive list-switcher colour uses a system colour; the active one uses the
			// cached white.
			ListSwitcherBackgroundColorActive = white;
			ListSwitcherBackgroundColorInactive = Color.DarkGray;
			SortIcon = Resources.Sort_Blue_16;
			DeleteXIcon = Resources.Cross_Blue_16;
			CommentIconInactive = Resources.Speechbubble_Blue_24;
			CommentIconActive = Resources.Speechbubble_Orange_24;
			// Plain numeric defaults with no link to the palette or icons; they keep these values
			// unless a caller overwrites them.
			DefaultPixelPerChar = 10;
			MinimalValueListFormWidth = 200;
			MinimalDataGridColumnWidth = 12;
			DefaultButtonBackColor = white;
			DefaultButtonBorderColor = SecondaryColor;
			DefaultButtonFlatStyle = FlatStyle.Flat;
			// Reads `DefaultControlText`, which was set from `SecondaryColor` earlier, so the
			// button text colour follows that chain only at construction time.
			DefaultButtonForeColor = DefaultControlText;

			// From here on each property mirrors a resource with the same name. Resource names
			// starting with a digit carry a leading underscore, so the property spells the number
			// as a word (`Two_`, `Three_`).
			Two_Arrows_Angle_down_Blue_16 = Resources._2_Arrows_Angle_down_Blue_16;
			Two_Arrows_Angle_down_Blue_24 = Resources._2_Arrows_Angle_down_Blue_24;
			Two_Arrows_Angle_down_Orange_16 = Resources._2_Arrows_Angle_down_Orange_16;
			Two_Arrows_Angle_down_Orange_24 = Resources._2_Arrows_Angle_down_Orange_24;
			Two_Arrows_Angle_down_White_16 = Resources._2_Arrows_Angle_down_White_16;
			Two_Arrows_Angle_down_White_24 = Resources._2_Arrows_Angle_down_White_24;
			Two_Arrows_Angle_left_Blue_16 = Resources._2_Arrows_Angle_left_Blue_16;
			Two_Arrows_Angle_left_Blue_24 = Resources._2_Arrows_Angle_left_Blue_24;
			Two_Arrows_Angle_left_Orange_16 = Resources._2_Arrows_Angle_left_Orange_16;
			Two_Arrows_Angle_left_Orange_24 = Resources._2_Arrows_Angle_left_Orange_24;
			Two_Arrows_Angle_left_White_16 = Resources._2_Arrows_Angle_left_White_16;
			Two_Arrows_Angle_left_White_24 = Resources._2_Arrows_Angle_left_White_24;
			Two_Arrows_Angle_right_Blue_16 = Resources._2_Arrows_Angle_right_Blue_16;
			Two_Arrows_Angle_right_Blue_24 = Resources._2_Arrows_Angle_right_Blue_24;
			Two_Arrows_Angle_right_Orange_16 = Resources._2_Arrows_Angle_right_Orange_16;
			Two_Arrows_Angle_right_Orange_24 = Resources._2_Arrows_Angle_right_Orange_24;
			Two_Arrows_Angle_right_White_16 = Resources._2_Arrows_Angle_right_White_16;
			Two_Arrows_Angle_right_White_24 = Resources._2_Arrows_Angle_right_White_24;
			Two_Arrows_Angle_up_Blue_16 = Resources._2_Arrows_Angle_up_Blue_16;
			Two_Arrows_Angle_up_Blue_24 = Resources._2_Arrows_Angle_up_Blue_24;
			Two_Arrows_Angle_up_Orange_16 = Resources._2_Arrows_Angle_up_Orange_16;
			Two_Arrows_Angle_up_Orange_24 = Resources._2_Arrows_Angle_up_Orange_24;
			Two_Arrows_Angle_up_White_16 = Resources._2_Arrows_Angle_up_White_16;
			Two_Arrows_Angle_up_White_24 = Resources._2_Arrows_Angle_up_White_24;
			Two_Documents_Blue_16 = Resources._2_Documents_Blue_16;
			Two_Documents_Blue_24 = Resources._2_Documents_Blue_24;
			Two_Documents_Orange_16 = Resources._2_Documents_Orange_16;
			Two_Documents_Orange_24 = Resources._2_Documents_Orange_24;
			Two_Documents_White_16 = Resources._2_Documents_White_16;
			Two_Documents_White_24 = Resources._2_Documents_White_24;
			Three_Circles_Blue_16 = Resources._3_Circles_Blue_16;
			Three_Circles_Blue_24 = Resources._3_Circles_Blue_24;
			Three_Circles_Orange_16 = Resources._3_Circles_Orange_16;
			Three_Circles_Orange_24 = Resources._3_Circles_Orange_24;
			Three_Circles_White_16 = Resources._3_Circles_White_16;
			Three_Circles_White_24 = Resources._3_Circles_White_24;
			// Icon families mostly come in Blue, Orange and White, each at 16 and 24 pixels,
			// giving six assignments per family; the exceptions are noted where they occur.
			Angle_down_Blue_16 = Resources.Angle_down_Blue_16;
			Angle_down_Blue_24 = Resources.Angle_down_Blue_24;
			Angle_down_Line_Blue_16 = Resources.Angle_down_Line_Blue_16;
			Angle_down_Line_Blue_24 = Resources.Angle_down_Line_Blue_24;
			Angle_down_Line_Orange_16 = Resources.Angle_down_Line_Orange_16;
			Angle_down_Line_Orange_24 = Resources.Angle_down_Line_Orange_24;
			Angle_down_Line_White_16 = Resources.Angle_down_Line_White_16;
			Angle_down_Line_White_24 = Resources.Angle_down_Line_White_24;
			Angle_down_Orange_16 = Resources.Angle_down_Orange_16;
			Angle_down_Orange_24 = Resources.Angle_down_Orange_24;
			Angle_down_White_16 = Resources.Angle_down_White_16;
			Angle_down_White_24 = Resources.Angle_down_White_24;
			Angle_left_Blue_16 = Resources.Angle_left_Blue_16;
			Angle_left_Blue_24 = Resources.Angle_left_Blue_24;
			Angle_left_Orange_16 = Resources.Angle_left_Orange_16;
			Angle_left_Orange_24 = Resources.Angle_left_Orange_24;
			Angle_left_White_16 = Resources.Angle_left_White_16;
			Angle_left_White_24 = Resources.Angle_left_White_24;
			Angle_right_Blue_16 = Resources.Angle_right_Blue_16;
			Angle_right_Blue_24 = Resources.Angle_right_Blue_24;
			Angle_right_Orange_16 = Resources.Angle_right_Orange_16;
			Angle_right_Orange_24 = Resources.Angle_right_Orange_24;
			Angle_right_White_16 = Resources.Angle_right_White_16;
			Angle_right_White_24 = Resources.Angle_right_White_24;
			Angle_up_Blue_16 = Resources.Angle_up_Blue_16;
			Angle_up_Blue_24 = Resources.Angle_up_Blue_24;
			Angle_up_Line_Blue_16 = Resources.Angle_up_Line_Blue_16;
			Angle_up_Line_Blue_24 = Resources.Angle_up_Line_Blue_24;
			Angle_up_Line_Orange_16 = Resources.Angle_up_Line_Orange_16;
			Angle_up_Line_Orange_24 = Resources.Angle_up_Line_Orange_24;
			Angle_up_Line_White_16 = Resources.Angle_up_Line_White_16;
			Angle_up_Line_White_24 = Resources.Angle_up_Line_White_24;
			Angle_up_Orange_16 = Resources.Angle_up_Orange_16;
			Angle_up_Orange_24 = Resources.Angle_up_Orange_24;
			Angle_up_White_16 = Resources.Angle_up_White_16;
			Angle_up_White_24 = Resources.Angle_up_White_24;
			Arrow_Up_Down_Blue_16 = Resources.Arrow_Up_Down_Blue_16;
			Arrow_Up_Down_Blue_24 = Resources.Arrow_Up_Down_Blue_24;
			Arrow_Up_Down_Orange_16 = Resources.Arrow_Up_Down_Orange_16;
			Arrow_Up_Down_Orange_24 = Resources.Arrow_Up_Down_Orange_24;
			Arrow_Up_Down_White_16 = Resources.Arrow_Up_Down_White_16;
			Arrow_Up_Down_White_24 = Resources.Arrow_Up_Down_White_24;
			Check_Blue_16 = Resources.Check_Blue_16;
			Check_Blue_24 = Resources.Check_Blue_24;
			Check_Orange_16 = Resources.Check_Orange_16;
			Check_Orange_24 = Resources.Check_Orange_24;
			Check_White_16 = Resources.Check_White_16;
			Check_White_24 = Resources.Check_White_24;
			Circle_exclamation_mark_Blue_16 = Resources.Circle_exclamation_mark_Blue_16;
			Circle_exclamation_mark_Blue_24 = Resources.Circle_exclamation_mark_Blue_24;
			Circle_exclamation_mark_Orange_16 = Resources.Circle_exclamation_mark_Orange_16;
			Circle_exclamation_mark_Orange_24 = Resources.Circle_exclamation_mark_Orange_24;
			Circle_exclamation_mark_White_16 = Resources.Circle_exclamation_mark_White_16;
			Circle_exclamation_mark_White_24 = Resources.Circle_exclamation_mark_White_24;
			Circle_Information_Blue_16 = Resources.Circle_Information_Blue_16;
			Circle_Information_Blue_24 = Resources.Circle_Information_Blue_24;
			Circle_Information_Orange_16 = Resources.Circle_Information_Orange_16;
			Circle_Information_Orange_24 = Resources.Circle_Information_Orange_24;
			Circle_Information_White_16 = Resources.Circle_Information_White_16;
			Circle_Information_White_24 = Resources.Circle_Information_White_24;
			Collapse_Blue_16 = Resources.Collapse_Blue_16;
			Collapse_Blue_24 = Resources.Collapse_Blue_24;
			Collapse_Orange_16 = Resources.Collapse_Orange_16;
			Collapse_Orange_24 = Resources.Collapse_Orange_24;
			Collapse_White_16 = Resources.Collapse_White_16;
			Collapse_White_24 = Resources.Collapse_White_24;
			Cross_Blue_16 = Resources.Cross_Blue_16;
			Cross_Blue_24 = Resources.Cross_Blue_24;
			Cross_Orange_16 = Resources.Cross_Orange_16;
			Cross_Orange_24 = Resources.Cross_Orange_24;
			Cross_White_16 = Resources.Cross_White_16;
			Cross_White_24 = Resources.Cross_White_24;
			Database_Blue_16 = Resources.Database_Blue_16;
			Database_Blue_24 = Resources.Database_Blue_24;
			Database_Orange_16 = Resources.Database_Orange_16;
			Database_Orange_24 = Resources.Database_Orange_24;
			Database_White_16 = Resources.Database_White_16;
			Database_White_24 = Resources.Database_White_24;
			Document_Blue_16 = Resources.Document_Blue_16;
			Document_Blue_24 = Resources.Document_Blue_24;
			Document_Orange_16 = Resources.Document_Orange_16;
			Document_Orange_24 = Resources.Document_Orange_24;
			Document_White_16 = Resources.Document_White_16;
			Document_White_24 = Resources.Document_White_24;
			// The source icons (`D_`, `FF_`, `XML_`, `I_`, `R_`, `T_`, `M_`) come in only 16 and
			// 24 sizes, without colour variants.
			D_Source_16 = Resources.D_Source_16;
			D_Source_24 = Resources.D_Source_24;
			Expand_Blue_16 = Resources.Expand_Blue_16;
			Expand_Blue_24 = Resources.Expand_Blue_24;
			Expand_Orange_16 = Resources.Expand_Orange_16;
			Expand_Orange_24 = Resources.Expand_Orange_24;
			Expand_White_16 = Resources.Expand_White_16;
			Expand_White_24 = Resources.Expand_White_24;
			Eye_closed_Blue_16 = Resources.Eye_closed_Blue_16;
			Eye_closed_Blue_24 = Resources.Eye_closed_Blue_24;
			Eye_closed_Orange_16 = Resources.Eye_closed_Orange_16;
			Eye_closed_Orange_24 = Resources.Eye_closed_Orange_24;
			Eye_closed_White_16 = Resources.Eye_closed_White_16;
			Eye_closed_White_24 = Resources.Eye_closed_White_24;
			Eye_open_Blue_16 = Resources.Eye_open_Blue_16;
			Eye_open_Blue_24 = Resources.Eye_open_Blue_24;
			Eye_open_Orange_16 = Resources.Eye_open_Orange_16;
			Eye_open_Orange_24 = Resources.Eye_open_Orange_24;
			Eye_open_White_16 = Resources.Eye_open_White_16;
			Eye_open_White_24 = Resources.Eye_open_White_24;
			FF_Source_16 = Resources.FF_Source_16;
			FF_Source_24 = Resources.FF_Source_24;
			XML_FF_Source_16 = Resources.XML_FF_Source_16;
			XML_FF_Source_24 = Resources.XML_FF_Source_24;
			XML_T_Source_16 = Resources.XML_T_Source_16;
			XML_T_Source_24 = Resources.XML_T_Source_24;
			// The property capitalises `Floppy` while the resource name is lower-case `floppy`, so
			// a search by exact name finds only one of them.
			Floppy_disk_Blue_16 = Resources.floppy_disk_Blue_16;
			Floppy_disk_Blue_24 = Resources.floppy_disk_Blue_24;
			Floppy_disk_Orange_16 = Resources.floppy_disk_Orange_16;
			Floppy_disk_Orange_24 = Resources.floppy_disk_Orange_24;
			Floppy_disk_White_16 = Resources.floppy_disk_White_16;
			Floppy_disk_White_24 = Resources.floppy_disk_White_24;
			History_Blue_16 = Resources.History_Blue_16;
			History_Blue_24 = Resources.History_Blue_24;
			History_Orange_16 = Resources.History_Orange_16;
			History_Orange_24 = Resources.History_Orange_24;
			History_White_16 = Resources.History_White_16;
			History_White_24 = Resources.History_White_24;
			I_Source_16 = Resources.I_Source_16;
			I_Source_24 = Resources.I_Source_24;
			Language_Blue_16 = Resources.Language_Blue_16;
			Language_Blue_24 = Resources.Language_Blue_24;
			Language_Orange_16 = Resources.Language_Orange_16;
			Language_Orange_24 = Resources.Language_Orange_24;
			Language_White_16 = Resources.Language_White_16;
			Language_White_24 = Resources.Language_White_24;
			Password_Blue_16 = Resources.Password_Blue_16;
			Password_Blue_24 = Resources.Password_Blue_24;
			Password_Orange_16 = Resources.Password_Orange_16;
			Password_Orange_24 = Resources.Password_Orange_24;
			Password_White_16 = Resources.Password_White_16;
			Password_White_24 = Resources.Password_White_24;
			Pen_Blue_16 = Resources.Pen_Blue_16;
			Pen_Blue_24 = Resources.Pen_Blue_24;
			Pen_Orange_16 = Resources.Pen_Orange_16;
			Pen_Orange_24 = Resources.Pen_Orange_24;
			Pen_White_16 = Resources.Pen_White_16;
			Pen_White_24 = Resources.Pen_White_24;
			Plus_Blue_16 = Resources.Plus_Blue_16;
			Plus_Blue_24 = Resources.Plus_Blue_24;
			Plus_Orange_16 = Resources.Plus_Orange_16;
			Plus_Orange_24 = Resources.Plus_Orange_24;
			Plus_White_16 = Resources.Plus_White_16;
			Plus_White_24 = Resources.Plus_White_24;
			Port_Blue_16 = Resources.Port_Blue_16;
			Port_Blue_24 = Resources.Port_Blue_24;
			Port_Orange_16 = Resources.Port_Orange_16;
			Port_Orange_24 = Resources.Port_Orange_24;
			Port_White_16 = Resources.Port_White_16;
			Port_White_24 = Resources.Port_White_24;
			Rotate_left_Blue_16 = Resources.Rotate_left_Blue_16;
			Rotate_left_Blue_24 = Resources.Rotate_left_Blue_24;
			Rotate_left_Orange_16 = Resources.Rotate_left_Orange_16;
			Rotate_left_Orange_24 = Resources.Rotate_left_Orange_24;
			Rotate_left_White_16 = Resources.Rotate_left_White_16;
			Rotate_left_White_24 = Resources.Rotate_left_White_24;
			Rotate_right_Blue_16 = Resources.Rotate_right_Blue_16;
			Rotate_right_Blue_24 = Resources.Rotate_right_Blue_24;
			Rotate_right_Orange_16 = Resources.Rotate_right_Orange_16;
			Rotate_right_Orange_24 = Resources.Rotate_right_Orange_24;
			Rotate_right_White_16 = Resources.Rotate_right_White_16;
			Rotate_right_White_24 = Resources.Rotate_right_White_24;
			R_Source_16 = Resources.R_Source_16;
			R_Source_24 = Resources.R_Source_24;
			// The search family has extra plus and minus variants interleaved. `Search_minus` and
			// `Search_plus` are separate families with their own six sizes and colours.
			Search_Blue_16 = Resources.Search_Blue_16;
			Search_Blue_24 = Resources.Search_Blue_24;
			Search_minus_Blue_16 = Resources.Search_minus_Blue_16;
			Search_minus_Blue_24 = Resources.Search_minus_Blue_24;
			Search_minus_Orange_16 = Resources.Search_minus_Orange_16;
			Search_minus_Orange_24 = Resources.Search_minus_Orange_24;
			Search_minus_White_16 = Resources.Search_minus_White_16;
			Search_minus_White_24 = Resources.Search_minus_White_24;
			Search_Orange_16 = Resources.Search_Orange_16;
			Search_Orange_24 = Resources.Search_Orange_24;
			Search_plus_Blue_16 = Resources.Search_plus_Blue_16;
			Search_plus_Blue_24 = Resources.Search_plus_Blue_24;
			Search_plus_Orange_16 = Resources.Search_plus_Orange_16;
			Search_plus_Orange_24 = Resources.Search_plus_Orange_24;
			Search_plus_White_16 = Resources.Search_plus_White_16;
			Search_plus_White_24 = Resources.Search_plus_White_24;
			Search_White_16 = Resources.Search_White_16;
			Search_White_24 = Resources.Search_White_24;
			Server_Blue_16 = Resources.Server_Blue_16;
			Server_Blue_24 = Resources.Server_Blue_24;
			Server_Orange_16 = Resources.Server_Orange_16;
			Server_Orange_24 = Resources.Server_Orange_24;
			Server_White_16 = Resources.Server_White_16;
			Server_White_24 = Resources.Server_White_24;
			Sort_Blue_16 = Resources.Sort_Blue_16;
			Sort_Blue_24 = Resources.Sort_Blue_24;
			Sort_Orange_16 = Resources.Sort_Orange_16;
			Sort_Orange_24 = Resources.Sort_Orange_24;
			Sort_White_16 = Resources.Sort_White_16;
			Sort_White_24 = Resources.Sort_White_24;
			Speechbubble_Blue_16 = Resources.Speechbubble_Blue_16;
			Speechbubble_Blue_24 = Resources.Speechbubble_Blue_24;
			Speechbubble_Orange_16 = Resources.Speechbubble_Orange_16;
			Speechbubble_Orange_24 = Resources.Speechbubble_Orange_24;
			Speechbubble_White_16 = Resources.Speechbubble_White_16;
			Speechbubble_White_24 = Resources.Speechbubble_White_24;
			Trash_Blue_16 = Resources.Trash_Blue_16;
			Trash_Blue_24 = Resources.Trash_Blue_24;
			Trash_Orange_16 = Resources.Trash_Orange_16;
			Trash_Orange_24 = Resources.Trash_Orange_24;
			Trash_White_16 = Resources.Trash_White_16;
			Trash_White_24 = Resources.Trash_White_24;
			Turn_left_Blue_16 = Resources.Turn_left_Blue_16;
			Turn_left_Blue_24 = Resources.Turn_left_Blue_24;
			Turn_left_Orange_16 = Resources.Turn_left_Orange_16;
			Turn_left_Orange_24 = Resources.Turn_left_Orange_24;
			Turn_left_White_16 = Resources.Turn_left_White_16;
			Turn_left_White_24 = Resources.Turn_left_White_24;
			Turn_right_Blue_16 = Resources.Turn_right_Blue_16;
			Turn_right_Blue_24 = Resources.Turn_right_Blue_24;
			Turn_right_Orange_16 = Resources.Turn_right_Orange_16;
			Turn_right_Orange_24 = Resources.Turn_right_Orange_24;
			Turn_right_White_16 = Resources.Turn_right_White_16;
			Turn_right_White_24 = Resources.Turn_right_White_24;
			T_Source_16 = Resources.T_Source_16;
			// This is the only icon with an extra qualifier and no 24-pixel counterpart.
			T_Source_16_Current_Document = Resources.T_Source_16_Current_Document;
			T_Source_24 = Resources.T_Source_24;
			User_Blue_16 = Resources.User_Blue_16;
			User_Blue_24 = Resources.User_Blue_24;
			User_Orange_16 = Resources.User_Orange_16;
			User_Orange_24 = Resources.User_Orange_24;
			User_White_16 = Resources.User_White_16;
			User_White_24 = Resources.User_White_24;
			M_Source_16 = Resources.M_Source_16;
			M_Source_24 = Resources.M_Source_24;
			// Status icons have no colour variants; the error pair is also used above for
			// `ErrorIconBig` and `ErrorIconSmall`.
			Status_Error_16 = Resources.Status_Error_16;
			Status_Error_24 = Resources.Status_Error_24;
			Status_Correct_16 = Resources.Status_Correct_16;
			Status_Correct_24 = Resources.Status_Correct_24;
		}

		#endregion

		/// <summary>
		/// Two sizes, matching the `_16` and `_24` suffixes carried by every icon property above.
		/// </summary>
		public enum ImageSize
		{
			S16X16,
			S24X24
		}
	}
}
