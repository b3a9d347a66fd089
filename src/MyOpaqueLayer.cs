/*
 * A WinForms control that covers an area with a semi-transparent overlay and can show a centred
 * loading image. The constructor turns on opaque painting, stores the alpha and can add a
 * PictureBox child. OnPaint then fills the whole control with BackColor at that alpha, while the
 * transparent extended window style lets what lies beneath show through. Changing TransparentBG or
 * Alpha invalidates the control, so the next paint uses the new value.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace CPaiMing {
    [ToolboxBitmap(typeof(MyOpaqueLayer))]
    public class MyOpaqueLayer : System.Windows.Forms.Control {
        /// <summary>
        /// Defaults to alpha 125 out of 255, roughly half opaque, with the loading image shown.
        /// </summary>
        public MyOpaqueLayer()
            : this(125, true) {

        }
		#region IDisposable Support
        //----------------------------------------------------
        private bool _transparentBG = true;//背景是否透明
        private int _alpha = 125;
        private System.ComponentModel.Container components = new System.ComponentModel.Container();
        public MyOpaqueLayer(int Alpha, bool showLoadingImage) {
            // With Opaque set, the background is not erased before painting, so only the
            // translucent fill from OnPaint is drawn over what lies behind.
            SetStyle(ControlStyles.Opaque, true);
            CreateControl();
            _alpha = Alpha;
            ///<remarks>
            ///<para>以下是创建LOADING元素</para>
            ///</remarks>>
            if (showLoadingImage) {
                PictureBox pLoading = new PictureBox();
                pLoading.BackColor = Color.White;
                pLoading.Image = Properties.Resources.loading;
                pLoading.Name = "pictureBox_Loading";
                pLoading.Size = new System.Drawing.Size(48, 48);
                // AutoSize resizes the box to the image, overriding the 48 by 48 size set above.
                pLoading.SizeMode = PictureBoxSizeMode.AutoSize;
                // The offset is half the difference between layer and box size, e.g. a 200 by 100
                // layer and a 48 by 48 box give 76, 26, added to the layer's own location.
                Point p = new System.Drawing.Point(this.Location.X + (this.Width - pLoading.Width) / 2, this.Location.Y + (this.Height - pLoading.Height) / 2);
                pLoading.Location = p;
                // With no anchors the box keeps its relative position as its container is resized.
                pLoading.Anchor = AnchorStyles.None;
                this.Controls.Add(pLoading);
            }
        }
        /// 释放使用的资源
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
		#endregion

        #region    控件基类重载
        protected override void OnPaint(PaintEventArgs e) {
            Pen pen;
            SolidBrush solidBrush;
            if (_transparentBG) {
                // FromArgb accepts alpha from 0 to 255; Alpha values outside that range are
                // stored, but they make this call throw at paint time.
                Color color = Color.FromArgb(_alpha, this.BackColor);
                pen = new Pen(color, 0);
                solidBrush = new SolidBrush(color);
            }
            else {
                pen = new Pen(this.BackColor, 0);
                solidBrush = new SolidBrush(this.BackColor);
            }
            base.OnPaint(e);
            float width = this.Size.Width;
            float height = this.Size.Height;
            // A pen width of 0 draws a one-pixel outline, and the fill then covers the same
            // rectangle.
            e.Graphics.DrawRectangle(pen, 0, 0, width, height);
            e.Graphics.FillRectangle(solidBrush, 0, 0, width, height);
            // Pen and brush are created on every paint, so they are released here each time.
            pen.Dispose();
            solidBrush.Dispose();
        }
		
        //透明化させる
        protected override CreateParams CreateParams {
            get {
                CreateParams param = base.CreateParams;
                // The transparent extended style has windows beneath paint first, so the alpha
                // fill blends over their content instead of a blank background.
                param.ExStyle |= 32;//WS_EX_TRANSPARENT
                return param;
            }
        }
        #endregion

        #region     自定义属性
        /// <summary>
        /// 设置遮罩层是否采用透明
        /// </summary>
        [Category("myOpaqueLayer"), Description("是否使用透明,默认为True")]
        public bool TransparentBG {
            get { return _transparentBG; }
            set {
                _transparentBG = value;

                this.Invalidate();
            }
        }
        /// <summary>
        /// 设置遮罩层的透明度
        /// </summary>
        [Category("myOpaqueLayer"), Description("设置透明度")]
        public int Alpha {
            get { return _alpha; }
            set {
                _alpha = value;

                this.Invalidate();
            }
        }
        #endregion

    }
}
