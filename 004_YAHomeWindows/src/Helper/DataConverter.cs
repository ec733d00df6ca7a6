/*
 * Copies each PhotoMetaData into a new AddPhotoMetaData in the same order, keeping the id, EXIF
 * flag, custom-render flag and EXIF time, and converting the original width and height to int. An
 * empty list yields an empty list, and a null list throws.
 */
using System;
using System.Collections.Generic;
using YAHomeWindows.Model;

namespace YAHomeWindows.Helper
{
  public class DataConverter
  {
    public static List<AddPhotoMetaData> ToAddPhotoMetaDataList(List<PhotoMetaData> photoMetaDataList)
    {
      List<AddPhotoMetaData> addPhotoMetaList = new List<AddPhotoMetaData>();
      foreach (PhotoMetaData photoMetaData in photoMetaDataList)
      {
        addPhotoMetaList.Add(new AddPhotoMetaData()
        {
          PhotoId = photoMetaData.PhotoId,
          Width = System.Convert.ToInt32(photoMetaData.GetOriginalWidth()),  // 幅
          Height = System.Convert.ToInt32(photoMetaData.GetOriginalHeight()), // 高さ
          HasExif = photoMetaData.HasExif,
          CustomRendered = photoMetaData.CustomRendered,
          ExifDateTime = photoMetaData.ExifDateTime,
        });
      }
      return addPhotoMetaList;
    }
  }
}
