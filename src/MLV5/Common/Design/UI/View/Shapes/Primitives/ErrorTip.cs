/*
 * A tooltip that shows an object's name above its error message.
 */
using System;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives
{
    /// <summary>
    /// オブジェクトのエラーを表示するTip
    /// </summary>
    public class ErrorTip : ToolTip
    {
        /// <param name="sObjectName">オブジェクト名</param>
        /// <param name="sMessage">エラーメッセージ</param>
        public ErrorTip(string sObjectName, string sMessage)
        {
            // The name and the message sit on two lines, joined by the platform's newline.
            Content = sObjectName + Environment.NewLine + sMessage;
        }
    }
}
