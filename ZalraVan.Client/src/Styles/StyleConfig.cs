/*
 * Switches the application between two XAML style sets, light and dark, by replacing the first
 * entry of the application's style collection. A lazily created single instance builds both
 * StyleInclude objects once, in its constructor. The static methods read or write the theme name
 * in the app settings and then apply it. In automatic mode the operating system's dark-mode
 * setting is queried only on Windows; other platforms get the light style.
 */
using Avalonia;
using Avalonia.Markup.Xaml.Styling;
using ZalraVan.Client.Assets;
using ZalraVan.Core.Interfaces;
using ZalraVan.Core.Logic.Settings;
using ZalraVan.Core.OperatingSystems;
using ZalraVan.Windows.Logic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalraVan.Client.Styles
{
    public class StyleConfig
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Shared instance, created lazily and only through the StyleManager property.
        /// </summary>
        private static StyleConfig? _styleManager;

        private StyleInclude? _lightStyle;
        private StyleInclude? _darkStyle;
        /// <summary>
        /// Builds a new list on each access; it holds the three names that SaveSelectedStyle
        /// accepts.
        /// </summary>
        public static List<string> GetStyles => new List<string> { Resources.ThemeNameLight, Resources.ThemeNameDark, Resources.ThemeNameAutomatic };

        private static StyleConfig StyleManager
        {
            get
            {
                // The null check outside the lock skips locking once the instance exists. The ??=
                // inside the lock stops two threads from each creating one.
                if (_styleManager == null)
                {
                    lock (_lock)
                    {
                        _styleManager ??= new StyleConfig();
                    }
                }
                return _styleManager;
            }
            set => _styleManager = value;
        }
        private StyleInclude? LightStyle
        {
            get => _lightStyle;
            set => _lightStyle = value;
        }

        private StyleInclude? DarkStyle
        {
            get => _darkStyle;
            set => _darkStyle = value;

        }

        private StyleConfig()
        {
            var lightStyleUri = new Uri("avares://ZalraVan.Client/Styles/Theme/CustomStyleLight.xaml");
            LightStyle = new StyleInclude(lightStyleUri) { Source = lightStyleUri };

            var darkStyleUri = new Uri("avares://ZalraVan.Client/Styles/Theme/CustomStyleDark.xaml");
            DarkStyle = new StyleInclude(darkStyleUri) { Source = darkStyleUri };
        }


        public static string? GetSelectedStyle()
        {
            return Settings.AppSettings.AppStyle;
        }
        public static void LoadSelectedStyle()
        {
            StyleManager.ApplySelectedStyle();
        }

        private void ApplySelectedStyle()
        {
            // The chosen style replaces slot 0 rather than being added, so switching themes does
            // not stack them.
            Application.Current.Styles[0] = this.GetStyle();
        }

        private StyleInclude GetStyle()
        {
            if (Application.Current.Styles.Count == 0)
            {
                return this.LightStyle;
            }

            if (GetSelectedStyle() == Resources.ThemeNameLight)
            {
                return this.LightStyle;
            }
            else if (GetSelectedStyle() == Resources.ThemeNameDark)
            {
                return this.DarkStyle;
            }
            else if (GetSelectedStyle() == Resources.ThemeNameAutomatic && !Platform.IsWindows)
            {
                return this.LightStyle;
            }

            // Reached for Automatic on Windows and also for any stored value matching none of the
            // three names, such as null. The OS dark-mode setting then decides.
            IUiInformation ui = new UiInformation();
            if (ui.IsDarkMode())
            {
                return DarkStyle;
            }
            return this.LightStyle;
        }
        public static void SaveSelectedStyle(string? style)
        {
            // Any name outside the three, such as null, returns early and leaves both the settings
            // and the current theme unchanged.
            if (GetStyles.All(x => x != style))
            {
                return;
            }

            Settings.AppSettings.AppStyle = style;
            StyleManager.ApplySelectedStyle();
        }

    }
}
