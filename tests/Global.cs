using Norremex.Jupiter.JM1.Struct;

namespace Norremex
{
    /// <summary>
    /// The device model of the app's Global, whose other members are WPF's; CommunicationProcess
    /// stores what it reads here.
    /// </summary>
    internal class Global
    {
        public static readonly Informations Informations = new Informations();
    }
}
