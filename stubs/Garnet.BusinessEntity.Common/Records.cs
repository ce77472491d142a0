// Stand-in for the outside record library Garnet.BusinessEntity.Common: only the members the
// plug-in reads, public so that XmlSerializer reads them from a record's XML.
namespace Garnet.BusinessEntity.Common
{
	public class XYStagePosition
	{
		public int X;
		public int Y;
	}

	public class RGBCorrection
	{
		public short RedCorrection;
		public short GreenCorrection;
		public short BlueCorrection;
	}

	public struct GACAMLuminance
	{
		public bool bEffect;
		public double dInGamma;
		public int lInHighLight;
		public int lInShadow;
		public int lOutHighLight;
		public int lOutShadow;
	}
}

namespace garnet
{
	using Garnet.BusinessEntity.Common;

	public class GarnetAcquisition
	{
		public XYStagePosition XYStagePositionValue;
	}

	public class GarnetHead
	{
		public RGBCorrection RGBCorrectionValue;
		public GACAMLuminance LevelCorrectionValue;
		public double PixelSize;
		public int Objective;
	}

	public class TiledImageAcquisition
	{
	}

	public class TimeLapseAcquisition
	{
	}
}
