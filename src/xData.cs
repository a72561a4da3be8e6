using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 전역데이터.
/// 
/// 모든 클래스는 이 곳에 바인딩 되지 않으며 전해 내려오는 데이터만 사용한다.
/// </summary>
public class xData
{
  #region NAVER_CONFIG
  public const string NAVER_CLIENT_ID = "YOUR_NAVER_CLIENT_ID";
  public const string NAVER_CLIENT_SECRET = "YOUR_NAVER_CLIENT_SECRET";
  public const string NAVER_CLIENT_NAME = "해적질은 끝이 없다";
  #endregion

  #region SENDBIRD_CONFIG
  public const string SENDBIRD_CHANNEL_SHOUT = "a3f34.shout";
  public const string SENDBIRD_CHANNEL_LOBBY = "a3f34.lobby";
  #endregion

  #region WORD
  public const string TAB_STRING = "\t";
  #endregion

  #region GLOBAL_SET
  static Font mFont = null;
  static Material mFontMaterial = null;

  static Shader mSpriteDefaultShader = null;
  static Shader mSpriteGrayscaleShader = null;
  static Shader mSpriteAdditive = null;


  static Shader mBlendDefaultShader = null;
  static Shader mBlendGrayscaleShader = null;
  static Shader mBlendAdditiveShader = null;


  public static Font FONT
  {
    get
    {
      if (mFont == null)
      {
        mFont = (Resources.Load("Font/GODOM", typeof(Font)) as Font);
      }

      return mFont;
    }
  }
  public static Material FONT_MATERIAL
  {
    get
    {
      if (mFontMaterial == null)
      {
        mFontMaterial = (Resources.Load("Material/TextFontMaterial", typeof(Material)) as Material);
      }

      return mFontMaterial;
    }
  }

  public static Shader SPRITE_DEFAULT_SHADER
  {
    get
    {
      if (mSpriteDefaultShader == null)
      {
        mSpriteDefaultShader = Shader.Find("Sprites/Default");
      }

      return mSpriteDefaultShader;
    }
  }

  public static Shader SPRITE_GRAYSCALE_SHADER
  {
    get
    {
      if (mSpriteGrayscaleShader == null)
      {
        mSpriteGrayscaleShader = Shader.Find("Custom/SpriteGrayscale");
      }

      return mSpriteGrayscaleShader;
    }
  }

  public static Shader SPRITE_ADDITIVE_SHADER
  {
    get
    {
      if (mSpriteAdditive == null)
      {
        mSpriteAdditive = Shader.Find("Custom/SpriteAdditive");

      }

      return mSpriteAdditive;
    }
  }

  public static Shader BLEND_DEFAULT_SHADER
  {
    get
    {
      if (mBlendDefaultShader == null)
      {
        mBlendDefaultShader = Shader.Find("tk2d/BlendVertexColor");
      }

      return mBlendDefaultShader;
    }
  }

  public static Shader BLEND_GRAYSCALE_SHADER
  {
    get
    {
      if (mBlendGrayscaleShader == null)
      {
        mBlendGrayscaleShader = Shader.Find("Custom/BlendVertexGrayscale");
      }

      return mBlendGrayscaleShader;
    }
  }

  public static Shader BLEND_ADDITIVE_SHADER
  {
    get
    {
      if (mBlendAdditiveShader == null)
      {
        mBlendAdditiveShader = Shader.Find("tk2d/AdditiveVertexColor");
      }

      return mBlendAdditiveShader;
    }
  }
  #endregion



  public static int CLIENT_VER = 101;//버전체크

  public static void setSerialize()
  {
    if (_list == null) _list = new Dictionary<string, int>();

    string strVal = "start";

    foreach (KeyValuePair<string, int> ele in _list)
    {
      strVal += ("," + ele.Key + ":" + ele.Value);
    }

    PlayerPrefs.SetString("serialize", strVal);
  }
  public static string strSerializedDataList = "none";
  public static string[] p_list = null;
  public static void getSerialize()
  {
    if (_list == null)
    {
      _list = new Dictionary<string, int>();

      strSerializedDataList = PlayerPrefs.GetString("serialize", "none");

      if (strSerializedDataList.CompareTo("none") != 0)  //시리얼 데이터에 값이 들어간 경우
      {
        p_list = strSerializedDataList.Split(',');

        string[] sub = null;

        if (p_list.Length > 1)
        {
          for (int i = 1; i < p_list.Length; i++)
          {
            sub = p_list[i].Split(':');

            if (sub[1].CompareTo("0") == 0)
              _list.Add(sub[0], int.Parse(sub[1]));
            else if (sub[1].CompareTo("1") == 0)
              _list.Add(sub[0], int.Parse(sub[1]));
            else
              _list.Add(sub[0], 2);
          }
        }
      }
    }
  }

  public static Dictionary<string, int> _list = null;  //시리얼라이즈용 데이터
  public static int getTypeToIndex(Type _T)
  {
    return _T == typeof(int) ? 0 : _T == typeof(float) ? 1 : 2;
  }
  public static Type getIndexToType(int type)
  {
    return type == 0 ? typeof(int) : type == 1 ? typeof(float) : typeof(string);
  }

  public static string lang = "English";//기본영어

  public static float vol_music = 1.0f;
  public static float vol_effect = 1.0f;

  #region Android.SystemManager
  public static string getValue(int type, string key)
  {
    return getValue(typeof(int), key);
  }
  public static string getValue(float type, string key)
  {
    return getValue(typeof(float), key);
  }
  public static string getValue(string type, string key)
  {
    return getValue(typeof(string), key);
  }
  public static string getValue(Type _T, string key)
  {
    if (_T == typeof(int))
    {
      return string.Empty + PlayerPrefs.GetInt(key, 0);
    }
    else if (_T == typeof(float))
    {
      return string.Empty + PlayerPrefs.GetFloat(key, 0f);
    }
    else if (_T == typeof(string))
    {
      return PlayerPrefs.GetString(key, string.Empty);
    }

    return string.Empty;
  }
  public static void setInt(string key, int value)
  {
    PlayerPrefs.SetInt(key, value);
  }
  public static int getInt(string key, int def)
  {
    return PlayerPrefs.GetInt(key, def);
  }
  public static void setFloat(string key, float value)
  {
    PlayerPrefs.SetFloat(key, value);
  }
  public static float getFloat(string key, float def)
  {
    return PlayerPrefs.GetFloat(key, def);
  }
  public static void setString(string key, string value)
  {
    PlayerPrefs.SetString(key, value);
  }
  public static string getString(string key, string def)
  {
    return PlayerPrefs.GetString(key, def);
  }

  public static void deleteKey(string key)
  {
    if (_list.ContainsKey(key))
    {
      _list.Remove(key);
      PlayerPrefs.DeleteKey(key);
    }
  }
  #endregion

  #region GlobalMethod
  public static bool bFBinit = false;

  public static int time_fix;
  public static int time;
  public static int sTime;

  public const bool MODE_Purchase = true;
  public const bool MODE_Admob = true;
  public const bool MODE_VIEW_CONTROL = false;
  public const int RETRY_COUNT_MAX = 10;



  public const string FB_APP_REQUEST = "Let's Play Nimblebirds!";
  public const string FB_FEED_URL_YTB = "http://youtu.be/EXAMPLE_VIDEO";
  public const string FB_FEED_LINK_NAME = "The hardest game ever";
  public const string FB_FEED_CAPTION = "If you are fascinated by this game , you'll be crazy.";
  public const string FB_FEED_DESCRIPTION = "NimbleBirds";
  public const string APP_URL_ANDROID = "market://details?id=net.example.game";
  public const string APP_URL_IOS = "asdfasdf";
  public const string APP_URL_HELP = "http://help-site.example/birds/";
  public const string APP_URL_FB = "https://www.facebook.com/pages/ExamplePage/000000000000000";

  public static void OpenUrlAppMarket()
  {
    Application.OpenURL(APP_URL_ANDROID);
  }

  private static string GetAndroidSystemLanguage()
  {
    string androidLocale = Application.systemLanguage.ToString();

    #if UNITY_ANDROID
    if (Application.platform == RuntimePlatform.Android)
    {
      AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
      AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
      androidLocale = obj_Locale.Call<string>("toString");
    }
    #endif

    return androidLocale;
  }

  public const int TARGET_FPS = 55;
  public const float TARGET_SPF = 0.018181818f; // 1.0f/(float)TARGET_FPS;


  public static float FRAME
  {
    get
    {
      return (Time.deltaTime < 0.999f)
        ? xData.TARGET_SPF
          : (Time.deltaTime
          + Time.smoothDeltaTime
          + Time.fixedDeltaTime)/3.0f;
    }


  }

  public static void saveDataMeta(META_DATA_INDEX midx , int val1 , int val2)
  {
    int index = (int)midx;

    switch (midx)
    {
      case META_DATA_INDEX.CoinCount:
        {
          array[index] = (byte)val1;
        } break;


      case META_DATA_INDEX.ChapterCount:
        {
          array[index] = (byte)val1;
        } break;


      case META_DATA_INDEX.BitFlag:
        {
          switch (val1)
          {
            case 0:
              {
                if(val2>0)
                  array[index] |= (byte)(1 <<val1);//0번 비트
                else
                  array[index] &= (byte)~(1 <<val1);//0번 비트
              }break;


            case 1:
              {

                if(val2>0)
                  array[index] |= (byte)(1 <<val1);//1번 비트
                else
                  array[index] &= (byte)~(1 <<val1);//1번 비트
              }break;


            case 2:
              {
                if(val2>0)
                  array[index] |= (byte)(1 <<val1);//2번 비트
                else
                  array[index] &= (byte)~(1 <<val1);//2번 비트
              }break;
          }
        } break;
    }

  }
  public static void saveChapterData(int nChap , CHAP_DATA_INDEX cidx , STAGE_BIT_SPEC bit_index , bool bFlag)
  {
    int index = (int)META_DATA_INDEX.ChapterDataBasePointer;
    index +=( (int)CHAP_DATA_INDEX.SIZE* (nChap-1));//챕터 인덱싱

    switch(cidx)
    {
      case CHAP_DATA_INDEX.isOwnNextStage: 
      {
        array[index] = (byte)(bFlag?1:0);
      }break;

      default:
      {
        index += (int)cidx;//챕터 스테이지별 인덱싱

        switch (bit_index)
        {
          case STAGE_BIT_SPEC.isStageOpened:
          case STAGE_BIT_SPEC.isClearBigBird:
            {
              if (bFlag) array[index] |= (byte)(1 << (int)bit_index);//열림상태
              else array[index] &= (byte)~(1 << (int)bit_index);
            }
            break;

          case STAGE_BIT_SPEC.cp1:
          case STAGE_BIT_SPEC.cp2:
          case STAGE_BIT_SPEC.cp3:
          case STAGE_BIT_SPEC.cp4:
            {
              index++;//체크포인트는 하나 넘겨서 계산해라

              if (bFlag) array[index] |= (byte)(1 << (int)bit_index-8);
              else array[index] &= (byte)~(1 << (int)bit_index-8);
            }
            break;

          case STAGE_BIT_SPEC.coin1:
          case STAGE_BIT_SPEC.coin2:
          case STAGE_BIT_SPEC.coin3:
          case STAGE_BIT_SPEC.coin4:
            {
              index++;//코인은 하나 넘겨서 계산해라

              if (bFlag) array[index] |= (byte)(1 << (int)bit_index-8);
              else array[index] &= (byte)~(1 << (int)bit_index-8);
            }
            break;
        }

      }break;



    }



    printArray();
  }
  public static void printArray()
  {

    string val = string.Empty;

    val += string.Format("  coin:{0}", array[0].ToString());
    val += string.Format(", chap:{0}", array[1].ToString());
    val += string.Format(", flag:{0}", array[2].ToString());

    val += "\r\n";

    for (int i = (int)META_DATA_INDEX.ChapterDataBasePointer; i < array.Length; i++)
    {
      if ((i - (int)META_DATA_INDEX.ChapterDataBasePointer) % (int)CHAP_DATA_INDEX.SIZE == 0)val +="  /  ";
      else if ((i - (int)META_DATA_INDEX.ChapterDataBasePointer) % (int)CHAP_DATA_INDEX.SIZE % 4 == 0)val +=" ";

      val += array[i].ToString();
    }

    Debug.Log(val);


  }

  #endregion

  #region serialData

  public const int DATA_STRUCTURE_VER = 5;//트리구조 버젼



  public static byte[] init(int size)
  {
    array = new byte[size];
    return array;
  }
  public static byte[] array = null;
  public static int idx = 0;
  public static void setSerialize(byte[] _array)
  {
    if (_array == null)
    {
    }
    else
    {

      array = _array;

    }

    printArray();

  }
  public static void setArray(byte[] _array)
  {
    array = _array;
  }
  public static byte[] getArray()
  {
    return array;
  }
  public static void ReceiveData()
  {
  }
  public static void setCurrentTime()
  {
  }

  public static void saveDataOnDevice()
  {
    // Base64, so each byte comes back apart from its neighbours.
    string sval = Convert.ToBase64String(array);


    PlayerPrefs.SetString("serialData", sval);
  }
  #endregion

}
