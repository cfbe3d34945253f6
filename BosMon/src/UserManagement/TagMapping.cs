namespace BosMon.UserManagement
{
    /// <summary>
    /// Links account tags to objects (access rules, form entries, ...); registered in <see cref="AccessManager.TagsMappings"/>.
    /// </summary>
    public class TagMapping
    {
        public IAccountTag[] Tags { get; }

        public object[] Values { get; }

        public TagMapping(IAccountTag[] tags, object[] values)
        {
            Tags = tags;
            Values = values;
        }

        public void Register()
        {
            AccessManager.GetInstance().TagsMappings.AddMapping(this);
        }

        public void Unregister()
        {
            AccessManager.GetInstance().TagsMappings.RemoveMapping(this);
        }
    }
}
