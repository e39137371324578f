/*
 * Holds one int per clothing slot name in a lazily created singleton. The first access fills all
 * five slots with 1. getdata returns 255 for any unknown slot, and setData inserts a new slot or
 * overwrites an existing one.
 */
using System.Collections.Generic;


public class DressData {

	private static DressData m_instance=null;

	private Dictionary<string,int> _data= new Dictionary<string, int>();


	public static DressData Instance{
		get { 
			if (m_instance == null) {
				m_instance=new DressData();
				m_instance.initData();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Passing false leaves the map empty, so every getdata call then returns 255.
	/// </summary>
	public void initData(bool _isdefaultdata=true){
		_data.Clear ();
		if (_isdefaultdata) {
			defaultdata ();
		}
	}

	void defaultdata(){
		setData ("hair", 1);
		setData ("shoes", 1);
		setData ("top", 1);
		setData ("bottom", 1);
		setData ("bags", 1);
	}

	public int getdata(string type){
		if(_data.ContainsKey(type)){
			return _data [type];
		}
		return 255;
	}
	public void setData(string type,int index){
		if (_data.ContainsKey (type)) {
			_data [type] = index;
		} else {
			_data.Add (type, index);
		}
	}

}
