// Stand-in for MahApps.Metro, which no registry serves: the two controls the program's XAML uses,
// as plain WPF controls under the library's XAML namespace.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// The program's main and login windows; a plain window.
    /// </summary>
    public class MetroWindow : Window
    {
    }

    /// <summary>
    /// A tile on the Home page; a plain button, so its Click and Content work as a button's do.
    /// </summary>
    public class Tile : Button
    {
    }
}
