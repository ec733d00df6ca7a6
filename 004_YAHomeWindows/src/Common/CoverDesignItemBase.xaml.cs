/*
 * Base user control for a cover design tile. It works like the category tile but holds both a
 * category id and a design id, exposes cover image and icon dependency properties, and forwards a
 * click on its inner button as its own Click event.
 */
using System.Windows.Media.Imaging;

namespace YAHomeWindows.Common
{
  using System.Windows;
  using System.Windows.Controls;

  public class CoverDesignItemBase : UserControl
  {
    /// <summary>
    /// Only the two-argument constructor sets these ids; the parameterless one leaves both null.
    /// </summary>
    public string CoverCategoryId { get; private set; }
    public string CoverDesignId { get; private set; }

    public CoverDesignItemBase()
    {
    }

    public CoverDesignItemBase(string coverCategoryId, string coverDesignId)
    {
      CoverCategoryId = coverCategoryId;
      CoverDesignId = coverDesignId;
    }

    public static readonly DependencyProperty CoverImageProperty =
        DependencyProperty.Register("CoverImage", typeof(BitmapImage), typeof(CoverDesignItemBase), new PropertyMetadata(null));

    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register("Icon", typeof(BitmapImage), typeof(CoverDesignItemBase), new PropertyMetadata(null));

    public BitmapImage CoverImage
    {
      get { return (BitmapImage)GetValue(CoverImageProperty); }
      set { SetValue(CoverImageProperty, value); }
    }

    public BitmapImage Icon
    {
      get { return (BitmapImage)GetValue(IconProperty); }
      set { SetValue(IconProperty, value); }
    }

    public event RoutedEventHandler Click;

    /// <summary>
    /// ボタン表示どちらかをクリックしたときのイベント
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    internal void Button_Click(object sender, RoutedEventArgs e)
    {
      // The control is sent as sender so that handlers can read both ids. When no handler is
      // attached, this does nothing.
      Click?.Invoke(this, e);
    }
  }
}
