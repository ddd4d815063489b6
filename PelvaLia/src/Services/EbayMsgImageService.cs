/*
 * Declares a class that has no members and no base type.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;

namespace PelvaLia.Services
{
    public class EbayMsgImageService 
    {
    }
}
