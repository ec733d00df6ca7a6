/*
 * Reverses BoolVisibilityConverter's mapping: true gives Collapsed, while false, null or any
 * non-bool value gives Visible, so the element shows unless the value is exactly true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace YAHomeWindows.Helper
{
  public class NBoolVisibilityConverter : System.Windows.Data.IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value is bool && (bool)value ? Visibility.Collapsed : Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value is bool && (bool)value ? Visibility.Collapsed : Visibility.Visible;
    }
  }
}
