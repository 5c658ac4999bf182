/*
 * Wraps a camera handle from the PRSDK native functions in Module1 so that properties can be read
 * and written, the values a property allows can be listed, a viewfinder started and a still taken.
 * The constructor allocates unmanaged memory for the handle and has the native library fill it,
 * and every other member dereferences that handle, so construction must succeed before anything
 * else is called. Each native status goes through CheckStatus, which turns failure into an
 * InvalidOperationException. The enums map native property codes to display texts through
 * UserNameAttribute, which EnumeratePropertyValues reads by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PRSDK;

#pragma warning disable 1591

namespace CanonPRLib
{
	internal partial class Camera
	{
		/// <summary>
		/// Takes over the device record, which Free deletes, and creates the camera handle.
		/// </summary>
		public unsafe Camera(prDeviceInfoTable* CameraInfo)
		{
			this._cameraInfo = CameraInfo;
			// Four bytes of unmanaged memory hold the handle; PR_CreateCameraObject writes it
			// there and every later call reads it back with *_hCamera.
			this._hCamera = (uint*)Marshal.AllocHGlobal(sizeof(uint));
			CheckStatus(Module1.PR_CreateCameraObject(CameraInfo, this._hCamera), "Невозможно создать объект камеры");
		}
		/// <summary>
		/// Zero is the only success status; any other value throws with Message, and the status
		/// number itself is not kept in the exception.
		/// </summary>
		private static void CheckStatus(uint Status, string Message)
		{
			if (Status != 0u)
			{
				throw new InvalidOperationException(Message);
			}
		}
		/// <summary>
		/// Size is passed by address to the native call, but it is this method's own copy, so any
		/// size written back is not returned to the caller.
		/// </summary>
		private unsafe void GetPropertyValue(int Property, uint Size, void* Value)
		{
			CheckStatus(Module1.PR_GetDevicePropValue(*this._hCamera, (uint)Property, &Size, Value), "Невозможно прочитать параметр камеры");
		}
		private unsafe void SetPropertyValue(int Property, uint Size, void* Value)
		{
			CheckStatus(Module1.PR_SetDevicePropValue(*this._hCamera, (uint)Property, Size, Value), "Невозможно установить параметр камеры");
		}
		/// <summary>
		/// The one-byte buffer means the property must be one byte wide on the camera side; a wider
		/// property is not read through this method.
		/// </summary>
		private unsafe byte GetBytePropertyValue(int Property)
		{
			byte value = 0;
			this.GetPropertyValue(Property, 1u, &value);
			return value;
		}
		private unsafe void SetBytePropertyValue(int Property, byte Value)
		{
			this.SetPropertyValue(Property, 1u, &Value);
		}
		/// <summary>
		/// Same pattern as the byte reader, with a two-byte buffer for 16-bit properties.
		/// </summary>
		private unsafe ushort GetUInt16PropertyValue(int Property)
		{
			ushort value = 0;
			this.GetPropertyValue(Property, 2u, &value);
			return value;
		}
		private unsafe void SetUInt16PropertyValue(int Property, ushort Value)
		{
			this.SetPropertyValue(Property, 2u, &Value);
		}
		/// <summary>
		/// The values the camera allows for the property, each with its UserName text; a value
		/// without one shows its member name, or its number where T is not an enum (zoom).
		/// </summary>
		private unsafe ICollection<KeyValuePair<T, string>> EnumeratePropertyValues<T>(int Property)
		{
			// Two-call pattern: the first call, with a null buffer, only reports how many values
			// there are; the second fills an array of that length.
			uint count = 0u;
			CheckStatus(Module1.PR_GetDevicePropDesc(*this._hCamera, (uint)Property, &count, null), "Параметр недоступен в этом режиме");
			ushort[] values = new ushort[count];
			// When count is zero the array is empty, fixed yields a null pointer, the second call
			// matches the first, and an empty list is returned.
			fixed (ushort* data = values)
			{
				CheckStatus(Module1.PR_GetDevicePropDesc(*this._hCamera, (uint)Property, &count, data), "Параметр недоступен в этом режиме");
			}
			List<KeyValuePair<T, string>> list = new List<KeyValuePair<T, string>>();
			foreach (ushort value in values)
			{
				// For a non-enum T the value is unboxed from a boxed ushort, which succeeds only
				// when T is ushort; any other non-enum T throws InvalidCastException.
				T key = typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), value) : (T)(object)value;
				// A defined enum value's ToString is its member name, so its field is found; an
				// undefined value or a plain ushort gives digits, GetField returns null and the
				// text is the number. Example: ISOSettingsEnum code 72 becomes ISO_100 and shows
				// "100", while code 75 shows "75".
				FieldInfo field = typeof(T).GetField(key.ToString());
				UserNameAttribute name = field == null ? null : (UserNameAttribute)Attribute.GetCustomAttribute(field, typeof(UserNameAttribute));
				list.Add(new KeyValuePair<T, string>(key, name == null ? key.ToString() : name.Name));
			}
			return list;
		}
		public unsafe void StartViewfinder(ViewfinderHandler Handler)
		{
			// Each call replaces the stored _viewfinder reference with a new one built on the same
			// handle.
			this._viewfinder = ViewfinderHelper.Create(*this._hCamera, Handler);
		}
		/// <summary>
		/// Releases the shutter and returns the still, a JPEG.
		/// </summary>
		public unsafe byte[] Release()
		{
			// The shutter is released first; the size query and the copy that follow read the data
			// that release produced.
			uint size = 0u;
			CheckStatus(Module1.PR_RC_Release(*this._hCamera), "Невозможно сделать снимок");
			CheckStatus(Module1.PR_RC_GetReleasedData(*this._hCamera, &size, null), "Невозможно получить снимок");
			byte[] picture = new byte[size];
			fixed (byte* data = picture)
			{
				CheckStatus(Module1.PR_RC_GetReleasedData(*this._hCamera, &size, data), "Невозможно получить снимок");
			}
			return picture;
		}
	}

	#region Internal enums

	/// <summary>
	/// Each member's number is the camera code and its UserName is the text shown; the "(1/3)"
	/// labels keep two codes that share a number apart, such as 68 and 67, both shown as 13.
	/// </summary>
	internal enum AvSettingsEnum
	{
		[UserName("91")]
		av91 = 112,
		[UserName("81")]
		av81 = 109,
		[UserName("76")]
		av76 = 108,
		[UserName("72")]
		av72 = 107,
		[UserName("64")]
		av64 = 104,
		[UserName("57")]
		av57 = 101,
		[UserName("54")]
		av54 = 100,
		[UserName("51")]
		av51 = 99,
		[UserName("45")]
		av45 = 96,
		[UserName("40")]
		av40 = 93,
		[UserName("38")]
		av38 = 92,
		[UserName("36")]
		av36 = 91,
		[UserName("32")]
		av32 = 88,
		[UserName("29")]
		av29 = 85,
		[UserName("27")]
		av27 = 84,
		[UserName("25")]
		av25 = 83,
		[UserName("22")]
		av22 = 80,
		[UserName("20")]
		av20 = 77,
		[UserName("19")]
		av19 = 76,
		[UserName("18")]
		av18 = 75,
		[UserName("16")]
		av16 = 72,
		[UserName("14")]
		av14 = 69,
		[UserName("13 (1/3)")]
		av13_3 = 68,
		[UserName("13")]
		av13 = 67,
		[UserName("11")]
		av11 = 64,
		[UserName("10")]
		av10 = 61,
		[UserName("9.5")]
		av9_5 = 60,
		[UserName("9.0")]
		av9_0 = 59,
		[UserName("8.0")]
		av8_0 = 56,
		[UserName("7.1")]
		av7_1 = 53,
		[UserName("6.7")]
		av6_7 = 52,
		[UserName("6.3")]
		av6_3 = 51,
		[UserName("5.6 (1/3)")]
		av5_6_3 = 48,
		[UserName("5.6")]
		av5_6 = 45,
		[UserName("4.5 (1/3)")]
		av4_5_3 = 44,
		[UserName("4.5")]
		av4_5 = 43,
		[UserName("4.0")]
		av4_0 = 40,
		[UserName("3.5 (1/3)")]
		av3_5_3 = 37,
		[UserName("3.5")]
		av3_5 = 36,
		[UserName("3.2")]
		av3_2 = 35,
		[UserName("2.8")]
		av2_8 = 32,
		[UserName("2.5 (1/3)")]
		av2_5_3 = 29,
		[UserName("2.5")]
		av2_5 = 28,
		[UserName("2.2")]
		av2_2 = 27,
		[UserName("2.0")]
		av2_0 = 24,
		[UserName("1.8 (1/3)")]
		av1_8_3 = 21,
		[UserName("1.8")]
		av1_8 = 20,
		[UserName("1.6")]
		av1_6 = 19,
		[UserName("1.4")]
		av1_4 = 16,
		[UserName("1.2 (1/3)")]
		av1_2_3 = 13,
		[UserName("1.2")]
		av1_2 = 12,
		[UserName("1.1")]
		av1_1 = 11,
		[UserName("1.0")]
		av1_0 = 8
	}

	/// <summary>
	/// Code 3 is given an error text so that a camera reporting it still shows a readable value.
	/// </summary>
	internal enum SelfTimerEnum
	{
		[UserName("Ошибка")]
		Invalid = 3,
		[UserName("2 секунды")]
		Sec2 = 2,
		[UserName("10 секунд")]
		Sec10 = 1,
		[UserName("Не используется")]
		NotUsed = 0
	}

	/// <summary>
	/// Zero means automatic ISO; the other codes are shown as plain ISO numbers through their
	/// UserName texts.
	/// </summary>
	internal enum ISOSettingsEnum
	{
		[UserName("Авто")]
		Auto = 0,
		[UserName("6")]
		ISO_6 = 40,
		[UserName("12")]
		ISO_12 = 48,
		[UserName("25")]
		ISO_25 = 56,
		[UserName("50")]
		ISO_50 = 64,
		[UserName("64")]
		ISO_64 = 67,
		[UserName("100")]
		ISO_100 = 72,
		[UserName("200")]
		ISO_200 = 80,
		[UserName("400")]
		ISO_400 = 88,
		[UserName("800")]
		ISO_800 = 96,
		[UserName("1600")]
		ISO_1600 = 104,
		[UserName("3200")]
		ISO_3200 = 112,
		[UserName("6400")]
		ISO_6400 = 120
	}

	/// <summary>
	/// FlashModeConverter is attached as the TypeConverter, so components that convert through
	/// TypeDescriptor use that class rather than the default enum converter.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(FlashModeConverter))]
	public enum FlashMode
	{
		Off = 0,
		Auto = 1,
		On = 2,
		Red_eye = 3,
		Slow_sync = 4,
		Auto_plus_red_eye = 5,
		On_plus_red_eye = 6
	}

	/// <summary>
	/// Its codes match ISOSettingsEnum for shared speeds, such as 72 for ISO100, but with no
	/// UserName texts any listing shows member names like ISO100.
	/// </summary>
	public enum ISOEnum
	{
		AUTO = 0,
		ISO6 = 40,
		ISO8 = 43,
		ISO10 = 45,
		ISO12 = 48,
		ISO16 = 51,
		ISO20 = 53,
		ISO25 = 56,
		ISO32 = 59,
		ISO40 = 61,
		ISO50 = 64,
		ISO64 = 67,
		ISO80 = 69,
		ISO100 = 72,
		ISO125 = 75,
		ISO160 = 77,
		ISO200 = 80,
		ISO250 = 83,
		ISO320 = 85,
		ISO400 = 88,
		ISO500 = 91,
		ISO640 = 93,
		ISO800 = 96,
		ISO1000 = 99,
		ISO1250 = 101,
		ISO1600 = 104,
		ISO2000 = 107,
		ISO2500 = 109,
		ISO3200 = 112,
		ISO4000 = 115,
		ISO5000 = 117,
		ISO6400 = 120
	}

	/// <summary>
	/// Values come from the explicit numbers, not the order: PORTRAIT and SPOT at 108 and 109
	/// appear after 117.
	/// </summary>
	public enum ShootingModeEnum {
		AUTO = 0,
		PROGRAM = 1,
		TV = 2,
		AV = 3,
		MANUAL = 4,
		BULB = 7,
		MANUAL_2 = 101,
		FAR_SCENE = 102,
		FAST_SHUTTER = 103,
		SLOW_SHUTTER = 104,
		NIGHT_SCENE = 105,
		GRAY_SCALE = 106,
		SEPIA = 107,
		MACRO = 110,
		BW = 111,
		PANFOCUS = 112,
		VIVID = 113,
		NEUTRAL = 114,

		FLASH_OFF = 115,
		LONG_SHUTTER = 116,
		SUPER_MACRO = 117,
		PORTRAIT = 108,
		SPOT = 109,
		M_DEP = 6,
		A_DEP = 5
	}

	/// <summary>
	/// Members without UserName, such as M_DEP or PARTY, are listed under their member names; GRAY
	/// and BW share one text, so a listing can show two identical texts for different codes.
	/// </summary>
	internal enum ExposureModeEnum
	{
		[UserName("Авто")]
		Auto = 0,
		[UserName("Программная автоэкспозиция")]
		P = 1,
		[UserName("Приоритет выдержки")]
		Tv = 2,
		[UserName("Приоритет диафрагмы")]
		Av = 3,
		[UserName("Ручной")]
		M = 4,
		[UserName("Cъёмка в помещении")]
		Bulb = 7,
		M_DEP = 6,
		[UserName("Автоматический контроль глубины резкости")]
		A_DEP = 5,
		NIGHTSNAP = 138,
		PARTY = 137,
		[UserName("Панорама")]
		STITCH = 139,
		MOVIE = 140,
		CUSTOM = 141,
		INTERVAL = 142,
		DIGITALMACRO = 143,
		LONGSHUTTER = 144,
		[UserName("Подводная съёмка")]
		UNDERWATER = 145,
		[UserName("Дети и животные")]
		KIDSANDPETS = 146,
		FASTSHUTTER = 147,
		SLOWSHUTTER = 148,
		[UserName("Пользовательские установки 1")]
		CUSTOM1 = 149,
		[UserName("Пользовательские установки 2")]
		CUSTOM2 = 150,
		[UserName("Нейтральный")]
		NEUTRAL = 151,
		[UserName("Чернобелый")]
		GRAY = 152,
		[UserName("Сепия")]
		SEPIA = 153,
		[UserName("Яркий")]
		VIVID = 154,
		[UserName("Спорт")]
		SPORTS = 155,
		[UserName("Макросъемка")]
		MACRO = 156,
		[UserName("Супермакро")]
		SUPERMACRO = 157,
		PANFOCUS = 158,
		[UserName("Чернобелый")]
		BW = 159,
		[UserName("Без вспышки")]
		FLASHINHIBIT = 160,
		[UserName("Портрет")]
		PORTRAIT = 130,
		[UserName("Пейзаж")]
		LANDSCAPE = 131,
		[UserName("Ночная сцена")]
		NIGHTSCENE = 132,
		[UserName("Листва")]
		FOREST = 133,
		[UserName("Снег")]
		SNOW = 134,
		[UserName("Пляж")]
		BEACH = 135,
		[UserName("Фейерверк")]
		FIREWORKS = 136,
		[UserName("Режим записи видеоклипа")]
		CAMERAM = 128,
		MYCOLOR = 129
    }
    
    #endregion
}
