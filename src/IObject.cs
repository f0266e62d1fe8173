namespace cs
{
	/// <summary>
	/// An entity that ObjectManager registers by ID and that Serialize saves and rebuilds by its
	/// class type (the Factory.ClassType number).
	/// </summary>
	public interface IObject
	{
		long GetID();
		void SetID(long id);
		int GetClassType();
		void OnSerialize(bool load, Serialize owner, Document.SNode node);
		void OnAddNetObject(Serialize s);
		void OnAddFileObject(Serialize s);
		void ProcessNetMessage(Msg msg);
		void OnDestroy();
	}
}
