/*
 * Plain data holders with public string properties and empty constructors; the classes hold no
 * logic and do not reference each other. Every value, including ones that look numeric, is stored
 * as text, so any arithmetic needs parsing by whoever reads them. EffectData, AssetData,
 * BackgroundData and SoundData share the same id-plus-url shape.
 */
namespace META 
{
	public class MetaData
	{
		public MetaData()
		{
			
		}
		
		public string name { get; set; }
		public string ver { get; set; }
		public string url { get; set; }
	}
	
	/// <summary>
	/// Carries rcount next to five fixed slots r1 to r5; nothing here ties the count to how many
	/// slots are filled, so a reader has to check that itself.
	/// </summary>
	public class StageData
	{
		public StageData()
		{
			
		}
		
		public string id { get; set; }
		public string stage_name { get; set; }
		public string bg_id { get; set; }
		public string rcount{ get; set; }
		public string r1{ get; set; }
		public string r2{ get; set; }
		public string r3{ get; set; }
		public string r4{ get; set; }
		public string r5{ get; set; }
		
	}
	
	/// <summary>
	/// Same pattern as StageData, with count and nine fixed slots e1 to e9, which caps the entries
	/// one record can hold at nine.
	/// </summary>
	public class RoundData
	{
		public RoundData()
		{
			
		}
		public string id { get; set; }
		public string count { get; set; }
		public string e1 { get; set; }
		public string e2 { get; set; }
		public string e3 { get; set; }
		public string e4 { get; set; }
		public string e5 { get; set; }
		public string e6 { get; set; }
		public string e7 { get; set; }
		public string e8 { get; set; }
		public string e9 { get; set; }
		
	}	
	
	public class CharData
	{
		public CharData()
		{
			
		}		
		
		public string id { get; set; }
		public string URL { get; set; }
		public string CNAME { get; set; }
		public string HP { get; set; }
		public string HPR { get; set; }
		public string SPR { get; set; }
		public string APR { get; set; }
		public string DMG { get; set; }
		public string CRI { get; set; }
		public string DGR { get; set; }
		public string BLK { get; set; }
		public string MOVE { get; set; }
		public string RANGE { get; set; }
	}
	
	public class SkillData
	{
		public SkillData()
		{
			
		}		
		
		public string id { get; set; }
		public string SNAME { get;set; }
		public string TYPE { get; set;}
		public string val_ax { get; set; }
		public string val_b { get; set; }
	}
	
	public class ItemData
	{
		public ItemData()
		{
			
		}		
		
		public string id { get; set; }
		public string name { get;set; }
		public string drop { get; set;}
		public string ires { get; set; }
		public string price { get; set; }
	}	
	
	public class EffectData
	{
		public EffectData()
		{
			
		}		
		
		public string id { get; set; }
		public string url { get; set; }
	}
	
	public class AssetData
	{
		public AssetData()
		{
			
		}		
		
		public string id { get; set; }
		public string url { get; set; }
	}
	
	public class BackgroundData
	{
		public BackgroundData()
		{
			
		}		
		
		public string id { get; set; }
		public string url { get; set; }
	}
	
	public class SoundData
	{
		public SoundData()
		{
			
		}		
		
		public string id { get; set; }
		public string url { get; set; }
	}		
	
}
