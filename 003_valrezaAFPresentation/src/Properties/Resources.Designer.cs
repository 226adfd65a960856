namespace valreza.AF.Presentation.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("valreza.AF.Presentation.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap _109_AllAnnotations_Error_48x48_72 {
            get {
                object obj = ResourceManager.GetObject("_109_AllAnnotations_Error_48x48_72", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _109_AllAnnotations_Info_48x48_72 {
            get {
                object obj = ResourceManager.GetObject("_109_AllAnnotations_Info_48x48_72", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _109_AllAnnotations_Warning_48x48_72 {
            get {
                object obj = ResourceManager.GetObject("_109_AllAnnotations_Warning_48x48_72", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _1288796476_arrow_large_down {
            get {
                object obj = ResourceManager.GetObject("_1288796476_arrow_large_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _1288797300_arrow_large_left {
            get {
                object obj = ResourceManager.GetObject("_1288797300_arrow_large_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _1288797339_arrow_large_right {
            get {
                object obj = ResourceManager.GetObject("_1288797339_arrow_large_right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _1288797387_arrow_large_up {
            get {
                object obj = ResourceManager.GetObject("_1288797387_arrow_large_up", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _2_Documents_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("_2_Documents_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _2_Documents_Orange_16 {
            get {
                object obj = ResourceManager.GetObject("_2_Documents_Orange_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Angle_down_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Angle_down_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Angle_left_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Angle_left_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Angle_left_Orange_16 {
            get {
                object obj = ResourceManager.GetObject("Angle_left_Orange_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Angle_left_White_16 {
            get {
                object obj = ResourceManager.GetObject("Angle_left_White_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Angle_right_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Angle_right_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Angle_right_Orange_16 {
            get {
                object obj = ResourceManager.GetObject("Angle_right_Orange_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Angle_right_White_16 {
            get {
                object obj = ResourceManager.GetObject("Angle_right_White_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Angle_up_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Angle_up_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ValrezaLayout4Print {
            get {
                return ResourceManager.GetString("ValrezaLayout4Print", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Cancel {
            get {
                object obj = ResourceManager.GetObject("Cancel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cancel_color {
            get {
                object obj = ResourceManager.GetObject("Cancel_color", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cancel_inactive {
            get {
                object obj = ResourceManager.GetObject("Cancel_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon captureThis {
            get {
                object obj = ResourceManager.GetObject("captureThis", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Circle_exclamation_mark_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Circle_exclamation_mark_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Circle_exclamation_mark_Blue_24 {
            get {
                object obj = ResourceManager.GetObject("Circle_exclamation_mark_Blue_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Circle_Information_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Circle_Information_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Circle_Information_Blue_24 {
            get {
                object obj = ResourceManager.GetObject("Circle_Information_Blue_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cross_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Cross_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cross_Orange_16 {
            get {
                object obj = ResourceManager.GetObject("Cross_Orange_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cross_White_16 {
            get {
                object obj = ResourceManager.GetObject("Cross_White_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Document_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Document_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Document_Orange_16 {
            get {
                object obj = ResourceManager.GetObject("Document_Orange_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap floppy_disk_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("floppy_disk_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap floppy_disk_Orange_16 {
            get {
                object obj = ResourceManager.GetObject("floppy_disk_Orange_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap History_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("History_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap History_Orange_16 {
            get {
                object obj = ResourceManager.GetObject("History_Orange_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ico_del_color {
            get {
                object obj = ResourceManager.GetObject("ico_del_color", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ico_del_inactive {
            get {
                object obj = ResourceManager.GetObject("ico_del_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ico_document_color {
            get {
                object obj = ResourceManager.GetObject("ico_document_color", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ico_document_inactive {
            get {
                object obj = ResourceManager.GetObject("ico_document_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ico_documentCopy_color {
            get {
                object obj = ResourceManager.GetObject("ico_documentCopy_color", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ico_documentCopy_inactive {
            get {
                object obj = ResourceManager.GetObject("ico_documentCopy_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap loadingBackground {
            get {
                object obj = ResourceManager.GetObject("loadingBackground", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap saveHS_color {
            get {
                object obj = ResourceManager.GetObject("saveHS_color", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap saveHS_inactive {
            get {
                object obj = ResourceManager.GetObject("saveHS_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Status_Correct_16 {
            get {
                object obj = ResourceManager.GetObject("Status_Correct_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Status_Correct_24 {
            get {
                object obj = ResourceManager.GetObject("Status_Correct_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Status_Error_16 {
            get {
                object obj = ResourceManager.GetObject("Status_Error_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Status_Error_24 {
            get {
                object obj = ResourceManager.GetObject("Status_Error_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Trash_Blue_16 {
            get {
                object obj = ResourceManager.GetObject("Trash_Blue_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Trash_Orange_16 {
            get {
                object obj = ResourceManager.GetObject("Trash_Orange_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
