/// <summary>
/// Holds one on/off flag per radio service, all starting true. GetAllStr joins the codes of the
/// enabled services with commas, for example "v,t," when only voice and text are on, and DisableAll
/// clears every flag except Indoor.
/// </summary>
public class RadioRegisterServices

{
    public string GetAllStr()
    {
        string str = string.Empty;
        if (Voice)
            str += "v,";
        if (Text)
            str += "t,";
        if (Location)
            str += "l,";
        if (Job)
            str += "j,";
        if (Sos)
            str += "s,";
        if (Actions)
            str += "a,";
        if (Watch)
            str += "w";

        return str;
    }
    public void DisableAll()
    {
        Voice = false;
        Text = false;
        Location = false;
        Job = false;
        Sos = false;
        Actions = false;
        Watch = false;
    }

    public bool Voice = true;
    public bool Text = true;
    public bool Location = true;
    public bool Indoor = true;
    public bool Job = true;
    public bool Sos = true;
    public bool Actions = true;
    public bool Watch = true;
}
