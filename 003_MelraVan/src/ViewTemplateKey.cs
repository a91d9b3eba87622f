/*
 * A serializable key made of a type name and a Guid. Two separately built instances with equal
 * parts are equal and share a hash code, so they find the same entry in hash-based collections.
 * The hash XORs the two parts' hashes, which needs a non-null type name.
 */
using System;

namespace MelraVan
{
	[Serializable]
	public class ViewTemplateKey
	{
        private string _strType;
		private Guid _wsId;

		public ViewTemplateKey(string strType, Guid wsId)
		{
			_strType = strType;
			_wsId = wsId;
		}

		public override int GetHashCode()
		{
			return _strType.GetHashCode() ^ _wsId.GetHashCode();
		}
		public override bool Equals(object obj) 
		{
			ViewTemplateKey vp = obj as ViewTemplateKey;
			if (vp == null)
				return false;
			return vp.TypeName == _strType && vp.WsID == _wsId;
		}

		public string TypeName
		{
			get
			{
				return _strType;
			}
		}

		public Guid WsID
		{
			get
			{
				return _wsId;
			}
		}


	}
}
