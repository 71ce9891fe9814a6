namespace GalvoNix.Programm
{
    /// <summary>Die Programme, die der Pilot als Button anbietet.</summary>
    public enum eProgramm
    {
        None,
        AMA,
        Navi,
        Geo,
        Cad,
        Planmanager,
        Basis,
        Lokalisierung,
        Konvert,
        PAL,
        VA,
        Bauhelfer,
        Smart,
        HoBa_Editor,
        VP,
    }
}
