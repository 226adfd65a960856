// Stand-in for the DevExpress WinForms look-and-feel and skin registry (DevExpress.Skins, DevExpress.LookAndFeel,
// DevExpress.UserSkins), written for this project. A skin is a name with the colours it gives forms. Skin
// assemblies are registered by SkinManager.RegisterAssembly: every public type with a parameterless constructor
// and string[] properties SkinInfo1, SkinInfo2, ... ({ display name, resource prefix }) adds a skin, whose colours
// are read from the assembly's embedded resource "<prefix>skin" (lines "BackColor=R,G,B", "ForeColor=R,G,B").
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.Skins
{
    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Dictionary<string, Color> Colors { get; } = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);

        internal static Skin Load(string name, Assembly assembly, string prefix)
        {
            var skin = new Skin(name);
            var resource = assembly.GetManifestResourceNames().FirstOrDefault(r => string.Equals(r, prefix + "skin", StringComparison.OrdinalIgnoreCase));
            if (resource == null) return skin;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var parts = line.Split(new[] { '=' }, 2);
                    if (parts.Length != 2 || line.TrimStart().StartsWith("#")) continue;
                    var rgb = parts[1].Split(',').Select(p => int.Parse(p.Trim())).ToArray();
                    skin.Colors[parts[0].Trim()] = rgb.Length == 4 ? Color.FromArgb(rgb[0], rgb[1], rgb[2], rgb[3]) : Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                }
            }
            skin.BackColor = skin.Colors.TryGetValue("BackColor", out var back) ? back : Color.Empty;
            skin.ForeColor = skin.Colors.TryGetValue("ForeColor", out var fore) ? fore : Color.Empty;
            return skin;
        }
    }

    public class SkinManager
    {
        public const string DefaultSkinName = "DevExpress Style";
        public static SkinManager Default { get; } = new SkinManager();
        public static bool AllowFormSkins { get; private set; }
        public static void EnableFormSkins() => AllowFormSkins = true;
        public static void DisableFormSkins() => AllowFormSkins = false;

        readonly Dictionary<string, Skin> _skins = new Dictionary<string, Skin>(StringComparer.OrdinalIgnoreCase);
        SkinManager() { _skins[DefaultSkinName] = new Skin(DefaultSkinName); }

        public IEnumerable<Skin> Skins => _skins.Values;
        public Skin GetSkin(string name) => name != null && _skins.TryGetValue(name, out var skin) ? skin : null;
        public void RegisterSkin(Skin skin) => _skins[skin.Name] = skin;

        public void RegisterAssembly(Assembly assembly)
        {
            foreach (var type in assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
            {
                var infos = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.Name.StartsWith("SkinInfo") && p.PropertyType == typeof(string[]) && p.GetIndexParameters().Length == 0).ToList();
                if (infos.Count == 0) continue;
                var instance = Activator.CreateInstance(type);
                foreach (var info in infos.OrderBy(p => p.Name))
                {
                    var skinInfo = (string[])info.GetValue(instance);
                    if (skinInfo != null && skinInfo.Length > 1 && !_skins.ContainsKey(skinInfo[0]))
                        RegisterSkin(Skin.Load(skinInfo[0], assembly, skinInfo[1]));
                }
            }
        }
    }
}

namespace DevExpress.UserSkins
{
    /// <summary>The bonus skin set of this stand-in; Register adds it to SkinManager.Default.</summary>
    public class BonusSkins
    {
        public static void Register() => DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(BonusSkins).Assembly);
        public string[] SkinInfo1 => new[] { "Black", "black." };
        public string[] SkinInfo2 => new[] { "Blue", "blue." };
    }

    /// <summary>The office skin set of this stand-in; Register adds it to SkinManager.Default.</summary>
    public class OfficeSkins
    {
        public static void Register() => DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(OfficeSkins).Assembly);
        public string[] SkinInfo1 => new[] { "Office 2007 Blue", "office2007blue." };
        public string[] SkinInfo2 => new[] { "Office 2010 Blue", "office2010blue." };
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    /// <summary>Which skin and style a control (or, as Default, the whole application) shows.</summary>
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel(null);
        string _skinName = DevExpress.Skins.SkinManager.DefaultSkinName;
        LookAndFeelStyle _style = LookAndFeelStyle.Skin;
        bool _useDefault = true;

        public UserLookAndFeel(object owner) { Owner = owner; }
        public object Owner { get; }
        public event EventHandler StyleChanged;
        public UserLookAndFeel ParentLookAndFeel { get; set; }

        public string SkinName { get => _skinName; set { var skin = DevExpress.Skins.SkinManager.Default.GetSkin(value); if (skin != null) _skinName = skin.Name; OnStyleChanged(); } }
        public LookAndFeelStyle Style { get => _style; set { _style = value; OnStyleChanged(); } }
        public bool UseDefaultLookAndFeel { get => _useDefault; set { _useDefault = value; OnStyleChanged(); } }
        /// <summary>
        /// Only stored in this stub: no colour or style here depends on it, unlike DevExpress,
        /// where it makes controls paint with the Windows theme.
        /// </summary>
        public bool UseWindowsXPTheme { get; set; }

        UserLookAndFeel Effective => this == Default || !_useDefault ? this : (ParentLookAndFeel ?? Default).Effective;
        public string ActiveSkinName => Effective._skinName;
        public LookAndFeelStyle ActiveStyle => Effective._style;
        public DevExpress.Skins.Skin ActiveSkin => DevExpress.Skins.SkinManager.Default.GetSkin(ActiveSkinName);

        /// <summary>A skin name that is not registered leaves the current skin in place.</summary>
        public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefaultLookAndFeel, string skinName)
        {
            _style = style;
            UseWindowsXPTheme = useWindowsXPTheme;
            _useDefault = useDefaultLookAndFeel;
            SkinName = skinName;
        }
        public void SetSkinStyle(string skinName) => SetStyle(LookAndFeelStyle.Skin, false, false, skinName);
        public void SetDefaultStyle() => Reset();
        public void Reset() { _skinName = DevExpress.Skins.SkinManager.DefaultSkinName; _style = LookAndFeelStyle.Skin; _useDefault = this != Default; UseWindowsXPTheme = false; OnStyleChanged(); }
        public void ResetParentLookAndFeel() => ParentLookAndFeel = null;
        internal void OnStyleChanged() => StyleChanged?.Invoke(this, EventArgs.Empty);
    }

    public static class LookAndFeelHelper
    {
        public static void ForceDefaultLookAndFeelChanged() => UserLookAndFeel.Default.OnStyleChanged();
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container?.Add(this); }
        public UserLookAndFeel LookAndFeel => UserLookAndFeel.Default;
    }
}
