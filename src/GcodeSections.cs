/// <summary>
/// Groups G-code blocks with a visibility flag: a bgcode section plus start, per-layer and end
/// G-code entries, each of a different setting type, exposed through lowercase-named properties
/// with plain getters and setters and no validation.
/// </summary>
internal sealed class GcodeSections
	{
		private bool isVisible;

		private BgCodeSection bgCode;

		private SettingItem4 startGcode;

		private ParameterItem layerGcode;

		private TextParameter endGcode;

		public bool visible
		{
			get
			{
				return isVisible;
			}
			set
			{
				isVisible = value;
			}
		}

		public BgCodeSection bgcode
		{
			get
			{
				return bgCode;
			}
			set
			{
				bgCode = value;
			}
		}

		public SettingItem4 startgcode
		{
			get
			{
				return startGcode;
			}
			set
			{
				startGcode = value;
			}
		}

		public ParameterItem layergcode
		{
			get
			{
				return layerGcode;
			}
			set
			{
				layerGcode = value;
			}
		}

		public TextParameter endgcode
		{
			get
			{
				return endGcode;
			}
			set
			{
				endGcode = value;
			}
		}
	}
