using UnityEngine;

public class DisclamerTextCopies
{
    /// <summary>
    /// The English copy is also returned for any language name the switch does not recognise.
    /// </summary>
    public static readonly string English = "©{0} GarteNo Ltd. IxroBex and GarteNo are the trademarks of GarteNo Ltd. All rights reserved. All other trademarks are the property of their respective owners. No player, team, association or organisation endorses or is associated or connected with this software product in any way and we make no representation of any such endorsement, association or connection; no image or likeness of any player, club, association or organisation is used and any similarity with any graphical element of this software product is coincidental.";
    public static readonly string French = "©{0} GarteNo Ltd. IxroBex et GarteNo sont des marques ppartenant à GarteNo Ltd. Tous droits réservés. Toutes les autres marques sont la propriété de leurs ayants droit respectifs. Aucun joueur, aucune équipe ni organisation ne soutient ni n'est associé ou lié à ce logiciel d'aucune façon que ce soit, et nous ne représentons aucun soutien, aucune association ni aucun lien de ce genre ; aucune image ou équivalent d'un joueur, d'un club, d'une association ou d'une organisation n'est utilisée, et toute ressemblance avec tout élément graphique de ce logiciel n'est qu'une coïncidence.";
    public static readonly string German = "©{0} GarteNo Ltd. Stick-Fusball und GarteNo sind andelsmarken von GarteNo Ltd. Alle Rechte vorbehalten. Alle anderen Marken sind Eigentum der jeweiligen Inhaber. Kein Spieler, keine Mannschaft, kein Verband und keine Organisation unterstützt dieses Softwareprodukt oder ist damit verbunden. Wir repräsentieren keinerlei Organisation. Es werden keine Bilder oder Fotos von Spielern, Vereinen, Verbänden oder Organisationen verwendet, und jede Ähnlichkeit mit grafischen Elementen dieses Softwareprodukts ist rein zufällig.";
    public static readonly string Italian = "©{0} GarteNo Ltd. IxroBex e GarteNo sono marchi commerciali di GarteNo Ltd. Tutti i diritti sono riservati. Tutti gli altri marchi commerciali sono di proprietà dei rispettivi proprietari. Nessun giocatore, squadra, associazione o organizzazione approva né è associata o collegata in nessun modo con questo software e GarteNo Ltd. non rilascia dichiarazioni in merito ad approvazioni, associazioni o collegamenti. Nessuna immagine o somiglianza di giocatori, club, associazioni o organismi è intenzionalmente utilizzata in questo software e qualsiasi somiglianza con elementi grafici di questo software è puramente casuale.";
    public static readonly string Portuguese = "©{0} GarteNo Ltd. IxroBex e GarteNo são marcas registradas da tick Sports Ltd. Todos os direitos reservados. Todas as outras marcas são propriedades de seus respectivos proprietários. Nenhum jogador, equipe, associação ou organização está associada, ligada ou apoia este produto de software de qualquer maneira e não fazemos representação de qualquer apoio, associação ou ligação; nenhuma imagem ou semelhança de qualquer jogador, clube, associação ou organização é usada e qualquer semelhança com qualquer elemento gráfico deste produto de software é mera coincidência.";
    public static readonly string Spanish = "©{0} GarteNo Ltd. IxroBex y GarteNo son marcas comerciales de GarteNo Ltd. Todos los derechos reservados. Las marcas restantes pertenecen a sus respectivos propietarios. Ningún jugador, equipo, sociedad u organización respalda, tiene asociación o conexión de ningún tipo con este producto de software; en modo alguno declaramos la existencia de dichos respaldos, asociaciones o conexiones. No se utiliza la imagen ni la apariencia de ningún jugador, club, sociedad u organización; cualquier similitud entre las entidades referidas y cualquier elemento gráfico de este producto de software es pura coincidencia.";

    /// <summary>
    /// Takes a language name and returns the matching notice as a finished string, not the raw
    /// format text.
    /// </summary>
    public static string retrieveDisclaimerForLanguage(string language)
    {
        string copyForLanguage;
        switch (language)
        {
            // The case labels match these names exactly, and they are also the names of Unity's
            // SystemLanguage members for these six languages. Text such as "english" or "en" falls
            // through to the default.
            case "English":
                {
                    copyForLanguage = English;
                    break;
                }
            case "French":
                {
                    copyForLanguage = French;
                    break;
                }
            case "German":
                {
                    copyForLanguage = German;
                    break;
                }
            case "Italian":
                {
                    copyForLanguage = Italian;
                    break;
                }
            case "Portuguese":
                {
                    copyForLanguage = Portuguese;
                    break;
                }
            case "Spanish":
                {
                    copyForLanguage = Spanish;
                    break;
                }
            // Any unmatched name, an empty string and null all land here, so the method always
            // returns a notice.
            default:
                {
                    copyForLanguage = English;
                    break;
                }
        }
        // The year comes from the device's local clock at the moment of the call and replaces {0},
        // so the notice shows whatever year the device reports.
        return string.Format(copyForLanguage, System.DateTime.Now.Year);
    }
}
