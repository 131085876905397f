/*
 * Holds the human area and attaches it to Tao with arguments 1, 0.
 */
using Windows.UI.Xaml.Controls;
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
	class Human
	{
		public static mCArea oHuman=new mCArea();
		public static void InitUi()
		{
			Human.oHuman.Init(1, 0, Tao.oTao);
		}
	}
}
