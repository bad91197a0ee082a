using System;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// The numeric values are part of the contract, so existing members must keep their numbers and
    /// new ones go at the end; any persisted or exchanged value would otherwise change meaning.
    /// </summary>
    public enum EnumIdentifierType
    {
        /// <summary>
        /// Each DisplayString ResourceKey is looked up at run time, so renaming a member without
        /// renaming its key, or the reverse, leaves the display text unresolved.
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.Format")]
        Format = 0,
        [DisplayString(ResourceKey = "EnumIdentifierType.A1")]
        A1 = 1,
        [DisplayString(ResourceKey = "EnumIdentifierType.A2")]
        A2 = 2,
        [DisplayString(ResourceKey = "EnumIdentifierType.A3")]
        A3 = 3,
        [DisplayString(ResourceKey = "EnumIdentifierType.A4")]
        A4 = 4,
        [DisplayString(ResourceKey = "EnumIdentifierType.A5")]
        A5 = 5,
        [DisplayString(ResourceKey = "EnumIdentifierType.A6")]
        A6 = 6,
        [DisplayString(ResourceKey = "EnumIdentifierType.A7")]
        A7 = 7,
        [DisplayString(ResourceKey = "EnumIdentifierType.A8")]
        A8 = 8,
        [DisplayString(ResourceKey = "EnumIdentifierType.A9")]
        A9 = 9,
        /// <summary>
        /// AI keeps its own value of 10, apart from the numbered A1 to A9 entries that come before
        /// it.
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.AI")]
        AI = 10,
        /// <summary>
        /// Data sits last at 11, so any new identifier type must take 12 or higher to keep stored
        /// values stable.
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.Data")]
        Data = 11,
    }

    /// <summary>
    /// JINCREMENTS演算条件
    /// </summary>
    public enum EnumIncrementsCondition
    {
        /// <summary>
        /// 印刷枚数
        /// </summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.PrintNumber")]
        PrintNumber = 0,
        /// <summary>
        /// 演算式
        /// </summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Operation")]
        Operation = 1,
        /// <summary>
        /// 任意のアイテム
        /// </summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Item")]
        Item = 2,
        /// <summary>
        /// リンク条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Link")]
        Link = 3,
    }

    /// <summary>
    /// 桁合わせの合わせ方
    /// </summary>
    public enum EnumJoinAlignment
    {
        /// <summary>
        /// 先頭
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Left")]
        Left = 0,
        /// <summary>
        /// 真中
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Center")]
        Center = 1,
        /// <summary>
        /// 末尾
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Right")]
        Right = 2,
        /// <summary>
        /// 切り出し
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Cut")]
        Cut = 3,
    }

    /// <summary>
    /// 結合条件の種類
    /// </summary>
    public enum EnumJoinValueType
    {
        /// <summary>
        /// 固定文字列
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinValueType.Fixed")]
        Fixed = 0,
        /// <summary>
        /// 変数
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinValueType.Variable")]
        Variable = 1,
        /// <summary>
        /// 制御文字
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinValueType.Character")]
        Character = 2,
    }

    /// <summary>
    /// JUDGE条件
    /// </summary>
    public enum EnumJudgeCondition
    {
        /// <summary>
        /// 数値
        /// </summary>
        [DisplayString(ResourceKey = "EnumJudgeCondition.Numeric")]
        Numeric = 0,
        /// <summary>
        /// 文字列
        /// </summary>
        [DisplayString(ResourceKey = "EnumJudgeCondition.Char")]
        Char = 1,
    }

    /// <summary>
    /// 経過日数の設定方法
    /// </summary>
    public enum EnumPassTimeType
    {
        /// <summary>
        /// 固定値
        /// </summary>
        [DisplayString(ResourceKey = "EnumPassTimeType.Fixed")]
        Fixed = 0,
        /// <summary>
        /// 変数
        /// </summary>
        [DisplayString(ResourceKey = "EnumPassTimeType.Variable")]
        Variable = 1,
    }

    /// <summary>
    /// 年月日設定の設定方法
    /// </summary>
    public enum EnumPastOrFuture
    {
        /// <summary>
        /// 過去
        /// </summary>
        [DisplayString(ResourceKey = "EnumPastOrFuture.Past")]
        Past = 0,
        /// <summary>
        /// 未来
        /// </summary>
        [DisplayString(ResourceKey = "EnumPastOrFuture.Future")]
        Future = 1,
    }

    /// <summary>
    /// リプレース
    /// </summary>
    public enum EnumReplaceDirection
    {
        /// <summary>
        /// 左
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.Left")]
        Left = 0,
        /// <summary>
        /// 右
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.Right")]
        Right = 1,
        /// <summary>
        /// 全て
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.All")]
        All = 2,
    }

    /// <summary>
    /// ROUND演算
    /// </summary>
    public enum EnumRoundType
    {
        /// <summary>
        /// 指数
        /// </summary>
        [DisplayString(ResourceKey = "EnumRoundType.Exponent")]
        Exponent = 0,
        /// <summary>
        /// 桁数
        /// </summary>
        [DisplayString(ResourceKey = "EnumRoundType.Digit")]
        Digit = 1,
    }

    /// <summary>
    /// シーケンスのベースの種類
    /// </summary>
    public enum EnumSequenceBaseType
    {
        /// <summary>
        /// 10進数
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base10")]
        Base10 = 0,
        /// <summary>
        /// 16進数
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base16")]
        Base16 = 1,
        /// <summary>
        /// 36進数
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base36")]
        Base36 = 2,
        /// <summary>
        /// その他
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Other")]
        Other = 3,
    }

    /// <summary>
    /// シーケンスの初期値用数値入力用の年、月、日の設定
    /// </summary>
    public enum EnumSequenceInitialValueTiming
    {
        /// <summary>
        /// 設定無し
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.None")]
        None = 0,
        /// <summary>
        /// 年
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Year")]
        Year = 1,
        /// <summary>
        /// 月
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Month")]
        Month = 2,
        /// <summary>
        /// 日
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Day")]
        Day = 3,
    }

    /// <summary>
    /// シーケンスの記憶方式
    /// </summary>
    public enum EnumSequenceSaveMethod
    {
        /// <summary>
        /// 記憶しない
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.None")]
        None = 0,
        /// <summary>
        /// 単一(ラベル毎に記憶するタイプのシーケンス)
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.SingleItem")]
        SingleItem = 1,
        /// <summary>
        /// 条件アイテム(指定した複数アイテムの内容により値を変動させるタイプのシーケンス）
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.CondtionItem")]
        CondtionItem = 2,
    }

    /// <summary>
    /// シーケンスの採番方式
    /// </summary>
    public enum EnumSequenceType
    {
        /// <summary>
        /// レイアウトシーケンス
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Layout")]
        Layout = 0,
        /// <summary>
        /// プリンタシーケンス
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Printer")]
        Printer = 1,
        /// <summary>
        /// 文字シーケンス
        /// </summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Char")]
        Char = 2,
    }

    /// <summary>
    /// 変数参照ボタン
    /// </summary>
    public enum EnumSetVariableType
    {
        /// <summary>
        /// 新規作成
        /// </summary>
        Add,
        /// <summary>
        /// 編集
        /// </summary>
        Edit,
        /// <summary>
        /// 挿入
        /// </summary>
        Insert,
    }

    /// <summary>
    /// シンボルの種類
    /// </summary>
    public enum EnumSymbolType
    {
        /// <summary>
        /// GS1-128
        /// </summary>
        [DisplayString(ResourceKey = "EnumSymbolType.AI")]
        AI = 0,
        /// <summary>
        /// 大容量集合包装用商品コード
        /// </summary>
        [DisplayString(ResourceKey = "EnumSymbolType.HighCapacityADCMedia")]
        HighCapacityADCMedia = 1,
    }

    /// <summary>
    /// システム変数の変数名の種類
    /// </summary>
    public enum EnumSystemType
    {
        /// <summary>
        /// 印刷枚数
        /// </summary>
        [DisplayString(ResourceKey = "EnumSystemType.PrintNumber")]
        PrintNumber = 0,

        /// <summary>
        /// 総印刷枚数
        /// </summary>
        [DisplayString(ResourceKey = "EnumSystemType.TotalPrintNumber")]
        TotalPrintNumber = 1,

        /// <summary>
        /// レイアウト名
        /// </summary>
        [DisplayString(ResourceKey = "EnumSystemType.LayoutName")]
        LayoutName = 2,
    }

    /// <summary>
    /// 可変入力ウィンドウへ入力するデータの種類
    /// </summary>
    public enum EnumVariableInputType
    {
        /// <summary>
        /// 文字列
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Char")]
        Char = 0,

        /// <summary>
        /// 16進列
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Hex")]
        Hex = 1,

        /// <summary>
        /// 画像
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Graphic")]
        Graphic = 2,
    }

    /// <summary>
    /// 変数リストボタン
    /// </summary>
    public enum EnumVariableReference
    {
        /// <summary>
        /// ローカルリスト
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableReference.Local")]
        Local = 0,

        /// <summary>
        /// グローバルリスト
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableReference.Global")]
        Global = 1,
    }

    /// <summary>
    /// 変数の種類
    /// </summary>
    public enum EnumVariableType
    {
        /// <summary>
        /// 入力
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Input")]
        Input = 0,

        /// <summary>
        /// 固定
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Fix")]
        Fix = 1,

        /// <summary>
        /// 複製
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Copy")]
        Copy = 2,

        /// <summary>
        /// 桁合せ
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Join")]
        Join = 3,

        /// <summary>
        /// シーケンス
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Sequence")]
        Sequence = 4,

        /// <summary>
        /// 年月日設定
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.DateTime")]
        DateTime = 5,

        /// <summary>
        /// 演算
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Calculate")]
        Calculate = 6,

        /// <summary>
        /// 条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Condition")]
        Condition = 7,

        /// <summary>
        /// シンボル
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Symbol")]
        Symbol = 8,

        /// <summary>
        /// システム
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.System")]
        System = 9,

        /// <summary>
        /// 制御文字
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.Character")]
        Character = 10,

        /// <summary>
        /// AI
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableType.AI")]
        AI = 11,
    }
}
