/*
 * Wraps a Rectangle data object for the view: the constructor hands it to the shared shape base,
 * and MyData reads it back with its Rectangle type.
 */
#region -- using 선언부 --
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Design.Data;
#endregion
namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
  public class RectangleViewModelBase : ShapesViewModelBase
  {
    #region -- 초기화 --
    /// <summary> 초기화</summary>
    /// <param name="oObjectData"></param>
    public RectangleViewModelBase( Rectangle oObjectData ) : base( oObjectData ) { }
    #endregion
    #region -- 속성 --
    public Rectangle MyData
    {
      // Yields null rather than throwing whenever ObjectData holds no Rectangle.
      get { return ObjectData as Rectangle; }
    }
    #endregion
  }
}
