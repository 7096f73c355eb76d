namespace AppSettings
{
    // A reason code and its text; a combo box shows the text.
    public class UserSession
    {
        public UserSession(int code, string text)
        {
            Code = code;
            Description = text;
        }

        public int Code { get; }
        public string Description { get; }
        public int Id => Code;
        public int ID => Code;

        public override string ToString()
        {
            return Description;
        }
    }
}
