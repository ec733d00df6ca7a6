/*
 * Maps a bool binding value to Visibility: true gives Visible, and false, null or any non-bool
 * value gives Collapsed, so a missing value hides the bound element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace YAHomeWindows.Helper
{
  public class BoolVisibilityConverter : System.Windows.Data.IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
    }
  }
}
