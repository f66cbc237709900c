using System.Collections.Generic;
using System.Windows.Forms;

namespace PzlPaint
{
  #region 列挙体と関連メソッド
  #region ペイントメインに関するEnum

  //マウスカーソル形状
  public enum CursorType
  {
    Pan,
    Pen,
    Input,
    Dictionary,
    Fill,
    Number,
    Line,
    Image,
    Text,
  }
  #endregion

  #region 数独に関するEnum
  //数字表示
  public enum NumberType
  {
    Full,       //通常の数独
    Hide,       //リスト欄非表示
    Crossword,  //クロスワードパズル
    Numcro,     //ナンプレ+クロスワードパズル
    Kakkuro,    //カックロ
    Kenken,     //ケンケン
    Chess,      //チェス
    Shogi,      //将棋
    Arrow,      //矢印
  }
  #endregion

  #region 色鉛筆に関するEnum

  //色番号
  public enum PencilColor
  {
    /// <summary>
    /// Members take implicit values in declaration order, so Transparent is 0 and Gold is 23,
    /// matching the trailing numbers; inserting or reordering a member shifts every later value.
    /// </summary>
    Transparent,  //透明(0)
    Black,        //黒(1)
    Yellow,       //001：黄(2)
    YellowGreen,  //002：黄緑(3)
    Green,        //003：緑(4)
    LightBlue,    //004：水色(5)
    Blue,         //005：青(6)
    Purple,       //006：紫(7)
    Pink,         //007：桃(8)
    Red,          //008：赤(9)
    Orange,       //009：橙(10)
    PaleOrange,   //010：薄橙(11)
    Brown,        //011：茶(12)
    BrightYellow, //012：明黄(13)
    Ocher,        //013：黄土(14)
    DarkGreen,    //014：深緑(15)
    UltraMarine,  //015：紺碧(16)
    Violet,       //016：菫(17)
    Burgundy,     //017：葡萄(18)
    Vermillion,   //018：朱(19)
    DarkBrown,    //019：焦茶(20)
    Gray,         //020：灰(21)
    Silver,       //021：銀(22)
    Gold,         //022：金(23)
  }


  #endregion

  #region 字に関するEnum

  //文字の大きさ
  public enum CharDrawSize
  {
    /// <summary>
    /// Values run 0 to 3 in declaration order; Hide is the last and means the size is left
    /// unchanged, so new sizes belong before it.
    /// </summary>
    Large,  //大(0)
    Medium, //中(1)
    Small,  //小(2)
    Hide    //変更しない(3)
  }

  //文字の角度
  public enum CharRotate
  {
    /// <summary>
    /// Members rotate in 90-degree steps, so a member's value times 90 gives its angle, e.g. R270
    /// is 3.
    /// </summary>
    R0,
    R90,
    R180,
    R270,
  }
  #endregion

  #endregion
  #region デリゲート
  /// <summary>
  /// CaptionButton comes from System.Windows.Forms and tells the handler which caption button was
  /// clicked.
  /// </summary>
  public delegate void MdiButtonClicked(CaptionButton type);
  #endregion
}
