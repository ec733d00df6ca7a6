/*
 * Base user control for a cover category tile. It holds a read-only category id and exposes the
 * cover image, icon and name as dependency properties so that XAML can bind them. It also raises a
 * click on its inner button as its own Click event.
 */
using System.Windows.Media.Imaging;

namespace YAHomeWindows.Common
{
  using System.Windows;
  using System.Windows.Controls;

  public class CoverCategoryItemBase : UserControl
  {
    /// <summary>
    /// Only the constructor that takes an id sets this; the parameterless constructor leaves it
    /// null.
    /// </summary>
    public string CoverCategoryId { get; private set; }

    public CoverCategoryItemBase()
    {
    }

    public CoverCategoryItemBase(string coverCategoryId)
    {
      CoverCategoryId = coverCategoryId;
    }

    public static readonly DependencyProperty CoverImageProperty =
     DependencyProperty.Register("CoverImage", typeof(BitmapImage), typeof(CoverCategoryItemBase), new PropertyMetadata(null));

    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register("Icon", typeof(BitmapImage), typeof(CoverCategoryItemBase), new PropertyMetadata(null));

    /// <summary>
    /// Until a name is set, the control shows this placeholder text instead of null.
    /// </summary>
    public static readonly DependencyProperty CoverCategoryNameProperty =
      DependencyProperty.Register("CoverCategoryName", typeof(string), typeof(CoverCategoryItemBase), new PropertyMetadata("表紙カテゴリ名"));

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

    public string CoverCategoryName
    {
      get { return (string)GetValue(CoverCategoryNameProperty); }
      set { SetValue(CoverCategoryNameProperty, value); }
    }

    public event RoutedEventHandler Click;

    /// <summary>
    /// ボタン表示どちらかをクリックしたときのイベント
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    internal void Button_Click(object sender, RoutedEventArgs e)
    {
      // The control itself is passed as sender, so handlers can read CoverCategoryId from it. When
      // no handler is attached, nothing happens.
      Click?.Invoke(this, e);
    }
  }
}
