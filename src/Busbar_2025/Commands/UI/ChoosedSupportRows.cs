/*
 * Shared static list of chosen support rows, stored as '|'-joined text that PlaceSupports splits
 * and matches.
 */
using Busbar_2025.Forms;
using System.Collections.Generic;

namespace Busbar_2025.Forms
{
    public static class ChoosedSupportRows
    {
        public static List<string> choosedRows= new List<string>();
    }
}
