using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TELRIVIA.MLV5.Effects
{
    /// <summary>
    /// 白黒反転エフェクト: each pixel's colour is inverted, its alpha kept.
    /// </summary>
    public class InvertBlackWhiteEffect : ShaderEffect
    {
        /// <summary>
        /// The pixel shader as ps_2_0 byte code, for colours premultiplied by alpha as WPF gives
        /// them: texld r0, t0, s0 / add r1.rgb, r0.a, -r0 / mov r1.a, r0.a / mov oC0, r1.
        /// </summary>
        private static readonly uint[] ShaderCode =
        {
            0xFFFF0200,
            0x0200001F, 0x80000000, 0xB0030000,             // dcl t0.xy
            0x0200001F, 0x90000000, 0xA00F0800,             // dcl_2d s0
            0x03000042, 0x800F0000, 0xB0E40000, 0xA0E40800, // texld r0, t0, s0
            0x03000002, 0x80070001, 0x80FF0000, 0x81E40000, // add r1.xyz, r0.w, -r0
            0x02000001, 0x80080001, 0x80FF0000,             // mov r1.w, r0.w
            0x02000001, 0x800F0800, 0x80E40001,             // mov oC0, r1
            0x0000FFFF
        };

        private static PixelShader m_oPixelShader;

        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(InvertBlackWhiteEffect), 0);

        public InvertBlackWhiteEffect()
        {
            if (m_oPixelShader == null)
            {
                byte[] abCode = new byte[ShaderCode.Length * sizeof(uint)];
                Buffer.BlockCopy(ShaderCode, 0, abCode, 0, abCode.Length);
                PixelShader oShader = new PixelShader();
                oShader.SetStreamSource(new MemoryStream(abCode));
                oShader.Freeze();
                m_oPixelShader = oShader;
            }
            PixelShader = m_oPixelShader;
            UpdateShaderValue(InputProperty);
        }

        /// <summary>
        /// 入力（エフェクトをかける要素の描画）
        /// </summary>
        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }
    }
}
