/*
 * Row storing saved page data as a string under an Id.
 */
using System;

namespace DataBases.Defines {
    [Serializable]
    public class PageSaveInfo {
        public long Id;
        public string Pages;
    }
}
