/*
 * Describes how a grid cell is painted: a back color, an optional second color with a gradient
 * direction, and a ValueState saying whether the value rose, fell or neither. ValueUp and
 * ValueDown build styles from the user's quotation increase and decrease colors, read lazily into
 * two static wrappers shared by all callers. ReloadColor rereads both wrappers after the settings
 * change. Each property returns a new instance, so a style already handed out keeps its colors,
 * and holders must replace it after a reload to pick up new ones.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CommonLib
{
	public class CellViewStyle
	{
		private Color _backColor;
		/// <summary>
		/// Color.Empty marks a single-color style; GridViewCellWorker sets the gradient only when
		/// this differs from Empty.
		/// </summary>
		private Color _backColor2 = Color.Empty;
		private LinearGradientMode _gradientMode;
		private ValueState _valState;

		/// <summary>
		/// Cached settings for the Up and Down styles, filled on first use of ValueUp or ValueDown
		/// and overwritten by ReloadColor.
		/// </summary>
		private static ColorPropertyWrapper _valueUp;
		private static ColorPropertyWrapper _valueDown;
		

		/// <summary>
		/// Single-color style: BackColor2 stays Color.Empty and the gradient mode keeps the enum
		/// default, Horizontal.
		/// </summary>
		public CellViewStyle(Color backColor,ValueState valState)
		{
			_backColor = backColor;
			_valState = valState;
		}

		public CellViewStyle(Color backColor, Color backColor2, ValueState valState)
		{
			_backColor = backColor;
			_backColor2 = backColor2;
			this._gradientMode = LinearGradientMode.Horizontal;
			_valState = valState;

		}

		public CellViewStyle(Color backColor, Color backColor2, LinearGradientMode gradientMode,ValueState valState)
		{
			_backColor = backColor;
			_backColor2 = backColor2;
			this._gradientMode = gradientMode;
			_valState = valState;
		}

		public ValueState ValState
		{
			get
			{
				return _valState;
			}
		}

		public Color BackColor
		{
			get
			{
				return _backColor;
			}
		}

		public Color BackColor2
		{
			get
			{
				return _backColor2;
			}
		}

		public LinearGradientMode GradientMode
		{
			get
			{
				return _gradientMode;
			}
		}

        /// <summary>
        /// Rereads both wrappers unconditionally, so it can be called before the properties have
        /// ever been used.
        /// </summary>
        public static void ReloadColor()
        {

            UserColorSettingsWrapper quotColorSetting = new UserColorSettingsWrapper(MainSettings.Instance.UserColorSettings);
            _valueUp = quotColorSetting.GetColorPropertyWrapper(PanelType.Quotations, AllSettingObject.QuotInc);

            UserColorSettingsWrapper quotColorSetting2 = new UserColorSettingsWrapper(MainSettings.Instance.UserColorSettings);
            _valueDown = quotColorSetting2.GetColorPropertyWrapper(PanelType.Quotations, AllSettingObject.QuotDec);

        }

		public static CellViewStyle ValueUp
		{
			get
			{
                if (_valueUp == null)
                {
                    UserColorSettingsWrapper quotColorSetting = new UserColorSettingsWrapper(MainSettings.Instance.UserColorSettings);
                    _valueUp = quotColorSetting.GetColorPropertyWrapper(PanelType.Quotations, AllSettingObject.QuotInc);
                }
                // BackColor1 of the wrapper becomes the second gradient color; a new object is
                // built on every get.
                return new CellViewStyle(_valueUp.BackColor, _valueUp.BackColor1, _valueUp.GradientMode, ValueState.Up);
			}
		}

        public static CellViewStyle ValueDown
        {
            get
            {
                if (_valueDown == null)
                {
                    UserColorSettingsWrapper quotColorSetting2 = new UserColorSettingsWrapper(MainSettings.Instance.UserColorSettings);
                    _valueDown = quotColorSetting2.GetColorPropertyWrapper(PanelType.Quotations, AllSettingObject.QuotDec);
                }
                return new CellViewStyle(_valueDown.BackColor, _valueDown.BackColor1, _valueDown.GradientMode, ValueState.Down);
            }

        }
		
		public static CellViewStyle WhiteStyle
		{
			get
			{
				// Carries ValueState.Nothing, so a color reload never replaces it.
				return new CellViewStyle(Color.White,ValueState.Nothing);
			}
		}
	}
}
