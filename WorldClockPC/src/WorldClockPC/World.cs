/*
 * Builds a static table of countries and their cities, each city carrying latitude, longitude, a
 * UTC offset and an optional daylight-saving rule, and offers lookup, random choice, hover reset
 * and drawing over that table. Constructing World loads the data in a fixed order. It first
 * creates the named daylight-saving rules, then one Country per name and code pair, then parses
 * each five-field city record into the matching Country, and finally drops countries that received
 * no city. All the static members read the shared Countries dictionary, so they only see data
 * after a World has been constructed. The dictionary is static and is never cleared, so a second
 * construction would hit keys that are already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using BlissCommandSet;

namespace WorldClockPC
{
    /// <summary>
    /// Holds the built-in country and city tables as instance arrays and turns them into the static
    /// Countries dictionary in its constructor; after that, the static helpers work on that
    /// dictionary alone.
    /// </summary>
    public class World
    {
        /// <summary>
        /// Country objects keyed by the country name exactly as written in maCountries, e.g.
        /// "Canada". The constructor fills it with Add, which throws ArgumentException on a key
        /// that is already present, and then prunes countries without cities. Because it is static,
        /// it outlives the World instance and is shared by every caller.
        /// </summary>
        static public Dictionary<string,Country> Countries = new Dictionary<string,Country>();

        /// <summary>
        /// Flat list of pairs: each even index holds a country name and the next index its
        /// two-letter code. These names are the keys that every row of maLocationData must match
        /// exactly, accents and punctuation included, e.g. "Côte D'ivoire" or "Korea, South". With
        /// an odd length, the loader's integer division would silently drop the last unpaired name.
        /// </summary>
        private string[] maCountries = new string[]
        {
            "Afghanistan", "Af",
            "Åland Islands", "Ax",
            "Albania", "Al",
            "Algeria", "Dz",
            "American Samoa", "As",
            "Andorra", "Ad",
            "Angola", "Ao",
            "Anguilla", "Ai",
            "Antarctica", "Aq",
            "Antigua and Barbuda", "Ag",
            "Argentina", "Ar",
            "Armenia", "Am",
            "Aruba", "Aw",
            "Australia", "Au",
            "Austria", "At",
            "Azerbaijan", "Az",
            "Bahamas", "Bs",
            "Bahrain", "Bh",
            "Bangladesh", "Bd",
            "Barbados", "Bb",
            "Belarus", "By",
            "Belgium", "Be",
            "Belize", "Bz",
            "Benin", "Bj",
            "Bermuda", "Bm",
            "Bhutan", "Bt",
            "Bolivia", "Bo",
            "Bosnia-Herzegovina", "Ba",
            "Botswana", "Bw",
            "Bouvet Island", "Bv",
            "Brazil", "Br",
            "British Indian Ocean Territory", "Io",
            "Brunei Darussalam", "Bn",
            "Bulgaria", "Bg",
            "Burkina Faso", "Bf",
            "Burundi", "Bi",
            "Cambodia", "Kh",
            "Cameroon", "Cm",
            "Canada", "Ca",
            "Cape Verde", "Cv",
            "Cayman Islands", "Ky",
            "Central African Republic", "Cf",
            "Chad", "Td",
            "Chile", "Cl",
            "China", "Cn",
            "Christmas Island", "Cx",
            "Cocos (Keeling) Islands", "Cc",
            "Colombia", "Co",
            "Comoros", "Km",
            "Congo-Brazzaville", "Cg",
            "Congo-Kinshasa", "Cd",
            "Cook Islands", "Ck",
            "Costa Rica", "Cr",
            "Côte D'ivoire", "Ci",
            "Croatia", "Hr",
            "Cuba", "Cu",
            "Cyprus", "Cy",
            "Czech Republic", "Cz",
            "Denmark", "Dk",
            "Djibouti", "Dj",
            "Dominica", "Dm",
            "Dominican Republic", "Do",
            "Ecuador", "Ec",
            "Egypt", "Eg",
            "El Salvador", "Sv",
            "Equatorial Guinea", "Gq",
            "Eritrea", "Er",
            "Estonia", "Ee",
            "Ethiopia", "Et",
            "Falkland Islands (Malvinas)", "Fk",
            "Faroe Islands", "Fo",
            "Fiji", "Fj",
            "Finland", "Fi",
            "France", "Fr",
            "French Guiana", "Gf",
            "French Polynesia", "Pf",
            "French Southern Territories", "Tf",
            "Gabon", "Ga",
            "Gambia", "Gm",
            "Georgia", "Ge",
            "Germany", "De",
            "Ghana", "Gh",
            "Gibraltar", "Gi",
            "Greece", "Gr",
            "Greenland", "Gl",
            "Grenada", "Gd",
            "Guadeloupe", "Gp",
            "Guam", "Gu",
            "Guatemala", "Gt",
            "Guernsey", "Gg",
            "Guinea", "Gn",
            "Guinea-Bissau", "Gw",
            "Guyana", "Gy",
            "Haiti", "Ht",
            "Heard Island and Mcdonald Islands", "Hm",
            "Honduras", "Hn",
            "Hong Kong", "Hk",
            "Hungary", "Hu",
            "Iceland", "Is",
            "India", "In",
            "Indonesia", "Id",
            "Iran", "Ir",
            "Iraq", "Iq",
            "Ireland", "Ie",
            "Isle Of Man", "Im",
            "Israel", "Il",
            "Italy", "It",
            "Jamaica", "Jm",
            "Japan", "Jp",
            "Jersey", "Je",
            "Jordan", "Jo",
            "Kazakhstan", "Kz",
            "Kenya", "Ke",
            "Kiribati", "Ki",
            "Korea, South", "Kr",
            "Korea, North", "Kp",
            "Kuwait", "Kw",
            "Kyrgyzstan", "Kg",
            "Laos", "La",
            "Latvia", "Lv",
            "Lebanon", "Lb",
            "Lesotho", "Ls",
            "Liberia", "Lr",
            "Libya", "Ly",
            "Liechtenstein", "Li",
            "Lithuania", "Lt",
            "Luxembourg", "Lu",
            "Macao", "Mo",
            "Macedonia", "Mk",
            "Madagascar", "Mg",
            "Malawi", "Mw",
            "Malaysia", "My",
            "Maldives", "Mv",
            "Mali", "Ml",
            "Malta", "Mt",
            "Marshall Islands", "Mh",
            "Martinique", "Mq",
            "Mauritania", "Mr",
            "Mauritius", "Mu",
            "Mayotte", "Yt",
            "Mexico", "Mx",
            "Micronesia", "Fm",
            "Moldova", "Md",
            "Monaco", "Mc",
            "Mongolia", "Mn",
            "Montenegro", "Me",
            "Montserrat", "Ms",
            "Morocco", "Ma",
            "Mozambique", "Mz",
            "Myanmar", "Mm",
            "Namibia", "Na",
            "Nauru", "Nr",
            "Nepal", "Np",
            "Netherlands", "Nl",
            "Netherlands Antilles", "An",
            "New Caledonia", "Nc",
            "New Zealand", "Nz",
            "Nicaragua", "Ni",
            "Niger", "Ne",
            "Nigeria", "Ng",
            "Niue", "Nu",
            "Norfolk Island", "Nf",
            "Northern Mariana Islands", "Mp",
            "Norway", "No",
            "Oman", "Om",
            "Pakistan", "Pk",
            "Palau", "Pw",
            "Palestinian Territory, Occupied", "Ps",
            "Panama", "Pa",
            "Papua New Guinea", "Pg",
            "Paraguay", "Py",
            "Peru", "Pe",
            "Philippines", "Ph",
            "Pitcairn", "Pn",
            "Poland", "Pl",
            "Portugal", "Pt",
            "Puerto Rico", "Pr",
            "Qatar", "Qa",
            "Réunion", "Re",
            "Romania", "Ro",
            "Russian Federation", "Ru",
            "Rwanda", "Rw",
            "St Barthélemy", "Bl",
            "St Helena", "Sh",
            "St Kitts and Nevis", "Kn",
            "St Lucia", "Lc",
            "St Martin", "Mf",
            "St Pierre and Miquelon", "Pm",
            "St Vincent & The Grenadines", "Vc",
            "Samoa", "Ws",
            "San Marino", "Sm",
            "São Tomé and Principe", "St",
            "Saudi Arabia", "Sa",
            "Senegal", "Sn",
            "Serbia", "Rs",
            "Seychelles", "Sc",
            "Sierra Leone", "Sl",
            "Singapore", "Sg",
            "Slovakia", "Sk",
            "Slovenia", "Si",
            "Solomon Islands", "Sb",
            "Somalia", "So",
            "South Africa", "Za",
            "South Georgia and The South Sandwich Islands", "Gs",
            "Spain", "Es",
            "Sri Lanka", "Lk",
            "Sudan", "Sd",
            "Suriname", "Sr",
            "Svalbard and Jan Mayen", "Sj",
            "Swaziland", "Sz",
            "Sweden", "Se",
            "Switzerland", "Ch",
            "Syria", "Sy",
            "Taiwan", "Tw",
            "Tajikistan", "Tj",
            "Tanzania", "Tz",
            "Thailand", "Th",
            "Timor-Leste", "Tl",
            "Togo", "Tg",
            "Tokelau", "Tk",
            "Tonga", "To",
            "Trinidad and Tobago", "Tt",
            "Tunisia", "Tn",
            "Turkey", "Tr",
            "Turkmenistan", "Tm",
            "Turks and Caicos Islands", "Tc",
            "Tuvalu", "Tv",
            "Uganda", "Ug",
            "Ukraine", "Ua",
            "United Arab Emirates", "Ae",
            "United Kingdom", "Gb",
            "United States", "Us",
            "United States Minor Outlying Islands", "Um",
            "Uruguay", "Uy",
            "Uzbekistan", "Uz",
            "Vanuatu", "Vu",
            "Vatican City", "Va",
            "Venezuela", "Ve",
            "Vietnam", "Vn",
            "Virgin Islands, British", "Vg",
            "Virgin Islands, U.S.", "Vi",
            "Wallis And Futuna", "Wf",
            "Western Sahara", "Eh",
            "Yemen", "Ye",
            "Zambia", "Zm",
            "Zimbabwe", "Zw"
        };

        /// <summary>
        /// Flat records of five strings each: country name, city name, coordinate text, UTC offset
        /// in hours, and a daylight-saving rule name or "none". The parser steps by five and reads
        /// i+1 to i+4 unchecked, so the length must stay a multiple of five or it throws
        /// IndexOutOfRangeException. Coordinates come in two layouts: "34,31N, 069,12E" with
        /// hemisphere letters, and "45, 30, 73, 35, 12:00 noon" without them. Several rows may name
        /// the same country, and each becomes another city of it.
        /// </summary>
        private string[] maLocationData = new string[]
        {
            "Afghanistan", "Kabul", "34,31N, 069,12E", "+4.5", "none",
            "Albania", "Tirane", "41,20N, 019,49E", "+1", "European Union",
            "Algeria", "Algiers", "36,50N, 003,00E", "+1", "none",
            "American Samoa", "Pago Pago", "14,16S, 170,43W", "-11", "none",
            "Andorra", "Andorra la Vella", "42,30N, 001,30E", "+1", "European Union",
            "Angola", "Luanda", "08,50S, 013,15E", "+1", "none",
            "Antigua and Barbuda", "St John's", "17,08N, 061,50W", "-4", "none",
            "Argentina", "Buenos Aires", "34,36S, 058,22W", "-3", "none",
            "Armenia", "Yerevan", "40,10N, 044,31E", "+4", "European Union",
            "Aruba", "Oranjestad", "12,32N, 070,02W", "-4", "none",
            "Australia", "Canberra", "35,18S, 149,08E", "+10", "Australian Eastern Time",
            "Austria", "Vienna", "48,13N, 016,22E", "+1", "European Union",
            "Azerbaijan", "Baku", "40,22N, 049,53E", "+4", "European Union",
            "Bahamas", "Nassau", "25,05N, 077,20W", "-5", "Eastern Time",
            "Bahrain", "Manama", "26,12N, 050,38E", "+3", "none",
            "Bangladesh", "Dhaka", "23,42N, 090,22E", "+6", "none",
            "Barbados", "Bridgetown", "13,06N, 059,37W", "-4", "none",
            "Belgium", "Brussels", "50,50N, 004,21E", "+1", "European Union",
            "Belize", "Belmopan", "17,13N, 088,48W", "-6", "none",
            "Benin", "Porto Novo", "06,30N, 002,47E", "+1", "none",
            "Bermuda", "Hamilton", "32,29N, 064,47W", "-4", "Atlantic",
            "Bhutan", "Thimphu", "27,32N, 089,43E", "+6", "none",
            "Bolivia", "La Paz", "16,30S, 068,10W", "-4", "none",
            "Bosnia-Herzegovina", "Sarajevo", "43,52N, 018,26E", "+1", "European Union",
            "Botswana", "Gaborone", "24,45S, 025,55E", "+2", "none",
            "Brazil", "Brasília", "15,45S, 047,57W", "-3", "none",
            "Brunei Darussalam", "Bandar Seri Begawan", "04,56N, 114,58E", "+8", "none",
            "Bulgaria", "Sofia", "42,40N, 023,18E", "+2", "European Union",
            "Burkina Faso", "Ouagadougou", "12,22N, 001,31W", "0", "none",
            "Burundi", "Bujumbura", "03,22S, 029,19E", "+2", "none",
            "Belarus", "Minsk", "53,51N, 027,30E", "+2", "European Union",
            "Cambodia", "Phnom Penh", "11,35N, 104,55E", "+7", "none",
            "Cameroon", "Yaounde", "03,52N, 011,31E", "+1", "none",
            "Canada", "Ottawa, Ont", "45,25N, 075,43W", "-5", "Eastern Time",
            "Canada", "Montreal, Que.", "45, 30, 73, 35, 12:00 noon", "-5", "Eastern Time",
            "Canada", "Moose Jaw, Sask.", "50, 37, 105, 31, 11:00 a.m.", "-6", "none",
            "Canada", "Quebec, Que.", "46, 49, 71, 11, 12:00 noon", "-5", "Eastern Time",
            "Canada", "St. John's, N.F.", "47, 33, 52, 42, 1:00 p.m.", "-3.5", "Newfoundland Time",
            "Canada", "Toronto, Ont.", "43, 40, 79, 24, 12:00 noon", "-5", "Eastern Time",
            "Canada", "Vancouver, B.C.", "49, 13, 123, 06, 9:00 a.m.", "-8", "Pacific Time",
            "Canada", "Victoria, B.C.", "48, 25, 123, 21, 9:00 a.m.", "-8", "Pacific Time",
            "Canada", "Winnipeg, Man.", "49, 54, 97, 7, 11:00 a.m", "-6", "N.A. Central Time",
            "Cape Verde", "Cidade de Praia", "14,55N, 023,30W", "-1", "none",
            "Central African Republic", "Bangui", "04,23N, 018,37E", "+1", "none",
            "Chad", "N'djaména", "12,10N, 014,59E", "+1", "none",
            "Chile", "Santiago", "33,27S, 070,40W", "-4", "Chile Time",
            "China", "Beijing", "39,55N, 116,26E", "+8", "none",
            "Colombia", "Bogotá", "04,38N, 074,05W", "-5", "none",
            "Comoros", "Moroni", "11,40S, 043,16E", "+3", "none",
            "Congo-Brazzaville", "Brazzaville", "04,14S, 015,14E", "+1", "none",
            "Congo-Kinshasa", "Kinshasa", "4, 18 S, 15, 17 E, 6:00 p.m.", "+1", "none",
            "Cook Islands", "Avarua", "21,12S, 159,46W", "-10", "none",
            "Costa Rica", "San José", "09,59N, 084,04W", "-6", "none",
            "Côte D'ivoire", "Yamoussoukro", "06,49N, 005,17W", "0", "none",
            "Croatia", "Zagreb", "45,48N, 015,58E", "+1", "European Union",
            "Cuba", "Havana", "23,07N, 082,25W", "-5", "Eastern Time",
            "Cyprus", "Nicosia", "35,09N, 033,21E", "+2", "European Union",
            "Czech Republic", "Prague", "50,06N, 014,26E", "+1", "European Union",
            "Denmark", "Copenhagen", "55,43N, 012,34E", "+1", "European Union",
            "Djibouti", "Djibouti", "11,30N, 043,06E", "+3", "none",
            "Dominica", "Roseau", "15,18N, 061,23W", "-4", "none",
            "Dominican Republic", "Santo Domingo", "18,30N, 069,57W", "-4", "none",
            "Ecuador", "Quito", "00,14S, 078,30W", "-5", "none",
            "Egypt", "Cairo", "30, 2 N, 31, 21 E, 7:00 p.m.", "+2", "none",
            "El Salvador", "San Salvador", "13,40N, 089,10W", "-6", "none",
            "Equatorial Guinea", "Malabo", "03,45N, 008,48E", "+1", "none",
            "Eritrea", "Asmara", "15,20N, 038,58E", "+3", "none",
            "Estonia", "Tallinn", "59,22N, 024,48E", "+2", "European Union",
            "Ethiopia", "Addis Ababa", "09,03N, 038,42E", "+3", "none",
            "Fiji", "Suva", "18,08S, 178,25E", "+12", "none",
            "Finland", "Helsinki", "60,08N, 025,00E", "+2", "European Union",
            "France", "Paris", "48,50N, 002,20E", "+1", "European Union",
            "French Guiana", "Cayenne", "04,55N, 052,18W", "-3", "none",
            "French Polynesia", "Papeete", "17,32S, 149,34W", "-10", "none",
            "Gabon", "Libreville", "00,30N, 009,25E", "+1", "none",
            "Gambia", "Banjul", "13,28N, 016,39W", "0", "none",
            "Georgia", "Tbilisi", "41,43N, 044,48E", "+4", "none",
            "Germany", "Berlin", "52,32N, 013,25E", "+1", "European Union",
            "Ghana", "Accra", "05,33N, 000,15W", "0", "none",
            "Greece", "Athens", "38,00N, 023,44E", "+2", "European Union",
            "Greenland", "Godthåb", "64,15N, 051,35W", "-3", "European Union",
            "Grenada", "St George's", "12,04N, 061,44W", "-4", "none",
            "Guadeloupe", "Basse-Terre", "16,00N, 061,43W", "-4", "none",
            "Guam", "Agaña", "13,28N, 144,45E", "+10", "none",
            "Guatemala", "Guatemala City", "14,38N, 090,22W", "-6", "none",
            "Guinea", "Conakry", "09,31N, 013,43W", "0", "none",
            "Guinea-Bissau", "Bissau", "11,52N, 015,39W", "0", "none",
            "Guyana", "Georgetown", "06,46N, 058,10W", "-4", "none",
            "Haiti", "Port-au-Prince", "18,32N, 072,20W", "-5", "none",
            "Honduras", "Tegucigalpa", "14,05N, 087,14W", "-6", "none",
            "Hong Kong", "Hong Kong", "22, 20 N, 114, 11 E, 1:00 a.m.", "+8", "none",
            "Hungary", "Budapest", "47,30N, 019,03E", "+1", "European Union",
            "Iceland", "Reykjavík", "64, 4 N, 21, 58 W, 5:00 p.m.", "0", "none",
            "India", "New Delhi", "28,37N, 077,13E", "+5.5", "none",
            "Indonesia", "Jakarta", "06,08S, 106,45E", "+7", "none",
            "Iran", "Tehran", "35,40N, 051,26E", "+4.5", "none",
            "Iraq", "Baghdad", "33,20N, 044,26E", "+3", "none",
            "Ireland", "Dublin", "53,20N, 006,15W", "+0", "European Union",
            "Israel", "Jerusalem", "31,47N, 035,13E", "+3", "none",
            "Italy", "Rome", "41,48N, 012,36E", "+1", "European Union",
            "Jamaica", "Kingston", "17,58N, 076,48W", "-5", "none",
            "Japan", "Tokyo", "35,40N, 139,45E", "+9", "none",
            "Jordan", "Amman", "31,57N, 035,56E", "+3", "none",
            "Kazakhstan", "Alma-Ata", "43,19N, 076,55E", "+6", "none",
            "Kenya", "Nairobi", "01,17S, 036,49E", "+3", "none",
            "Kiribati", "Tarawa", "01,30N, 173,00E", "+12", "none",
            "Korea, North", "Pyongyang", "39,00N, 125,47E", "+9", "none",
            "Korea, South", "Seoul", "37,35N, 127,03E", "+9", "none",
            "Kuwait", "Kuwait City", "29,20N, 048,00E", "+3", "none",
            "Kyrgyzstan", "Bishkek", "40,07N, 071,44E", "+6", "none",
            "Laos", "Vientiane", "17,59N, 102,38E", "+7", "none",
            "Latvia", "Riga", "56,40N, 24,6E", "+2", "European Union",
            "Lebanon", "Beirut", "33,52N, 035,30E", "+3", "none",
            "Lesotho", "Maseru", "29,19S, 027,29E", "+2", "none",
            "Liberia", "Monrovia", "06,18N, 010,47W", "0", "none",
            "Libya", "Tripoli", "32,54N, 013,11E", "+2", "none",
            "Liechtenstein", "Vaduz", "47,08N, 009,32E", "+1", "European Union",
            "Lithuania", "Vilnius", "54,40N, 025,19E", "+2", "European Union",
            "Luxembourg", "Luxembourg", "49,37N, 006,08E", "+1", "European Union",
            "Macedonia", "Skopje", "42,00N, 021,28E", "+1", "European Union",
            "Madagascar", "Antananarivo", "18,52S, 047,30E", "+3", "none",
            "Malawi", "Lilongwe", "13,58S, 033,49E", "+2", "none",
            "Malaysia", "Kuala Lumpur", "03,08N, 101,42E", "+8", "none",
            "Maldives", "Malé", "04,00N, 073,28E", "+5", "none",
            "Mali", "Bamako", "12,40N, 007,59W", "0", "none",
            "Malta", "Valletta", "35,54N, 014,32E", "+1", "European Union",
            "Marshall Islands", "Majuro", "07,05N, 171,08E", "+12", "none",
            "Martinique", "Fort-de-France", "14,36N, 061,05W", "-4", "none",
            "Mauritania", "Nouakchott", "18,06N, 015,58W", "0", "none",
            "Mauritius", "Port Louis", "20,10S, 057,30E", "+4", "none",
            "Mayotte", "Dzaoudzi", "12,48S, 045,18E", "+3", "none",
            "Mexico", "Mexico City", "19,25N, 099,10W", "-6", "Mexican Central Time",
            "Moldova", "Kishinev", "47,00N, 028,50E", "+2", "European Union",
            "Monaco", "Monaco", "43,44N, 007,25E", "+1", "European Union",
            "Mongolia", "Ulan Bator", "47,54N, 106,52E", "+9", "none",
            "Montserrat", "Plymouth", "16,44N, 062,14W", "-4", "none",
            "Morocco", "Rabat", "34,02N, 06,50W", "0", "none",
            "Mozambique", "Maputo", "25,58S, 032,35E", "+2", "none",
            "Myanmar", "Yangon", "16,47N, 096,10E", "+6.5", "none",
            "Namibia", "Windhoek", "22,34S, 017,06E", "+1", "none",
            "Nepal", "Kathmandu", "27,42N, 085,19E", "+5.75", "none",
            "Netherlands", "Amsterdam", "52,21N, 004,54E", "+1", "European Union",
            "Netherlands Antilles", "Willemstad", "12,12N, 068,56W", "-4", "none",
            "New Caledonia", "Nouméa", "22,16S, 166,26E", "+11", "none",
            "New Zealand", "Wellington", "41,17S, 174,47E", "+12", "New Zealand Time",
            "Nicaragua", "Managua", "12,06N, 086,18W", "-6", "none",
            "Niger", "Niamey", "13,32N, 002,05E", "+1", "none",
            "Nigeria", "Lagos", "06,27N, 003,28E", "+1", "none",
            "Niue", "Alofi", "14,27S, 178,05W", "-11", "none",
            "Norway", "Oslo", "59,55N, 010,45E", "+1", "European Union",
            "Oman", "Muscat", "23,37N, 058,38E", "+4", "none",
            "Pakistan", "Islamabad", "33,40N, 073,08E", "+5", "none",
            "Palau", "Koror", "07,21N, 134,31E", "+9", "none",
            "Panama", "Panama City", "08,58N, 079,32W", "-5", "none",
            "Papua New Guinea", "Port Moresby", "09,30S, 147,07E", "+10", "none",
            "Paraguay", "Asunción", "25,15S, 057,40W", "-4", "none",
            "Peru", "Lima", "12,06S, 077,03W", "-5", "none",
            "Philippines", "Manila", "14,37N, 120,58E", "+8", "none",
            "Poland", "Warsaw", "52,15N, 021,00E", "+1", "European Union",
            "Portugal", "Lisbon", "38,44N, 009,08W", "+0", "European Union",
            "Puerto Rico", "San Juan", "18,27N, 66,04W", "-4", "none",
            "Qatar", "Doha", "25,15N, 051,36E", "+3", "none",
            "Réunion", "Saint-Denis", "20,52S, 055,27E", "+4", "none",
            "Romania", "Bucharest", "44,25N, 026,07E", "+2", "European Union",
            "Russian Federation", "Moscow", "55,45N, 037,42E", "+4", "none",
            "Rwanda", "Kigali", "01,56S, 030,04E", "+2", "none",
            "Samoa", "Apia", "13,48S, 171,45W", "-11", "none",
            "San Marino", "San Marino", "43,56N, 012,26E", "+1", "European Union",
            "São Tomé and Principe", "São Tomé", "00,20N, 006,41E", "0", "none",
            "Saudi Arabia", "Riyadh", "24,39N, 046,46E", "+3", "none",
            "Senegal", "Dakar", "14,38N, 017,27W", "0", "none",
            "Serbia", "Belgrade", "44, 52 N, 20, 32 E, 6:00 p.m.", "+1", "European Union",
            "Seychelles", "Victoria", "04,38S, 055,28E", "+4", "none",
            "Sierra Leone", "Freetown", "08,30N, 013,17W", "0", "none",
            "Singapore", "Singapore", "01,18N, 103,50E", "+8", "none",
            "Slovakia", "Bratislava", "48,10N, 017,10E", "+1", "European Union",
            "Slovenia", "Ljubljana", "46,04N, 014,30E", "+1", "European Union",
            "Solomon Islands", "Honiara", "09,28S, 159,57E", "+11", "none",
            "Somalia", "Mogadishu", "02,02N, 045,21E", "+3", "none",
            "Spain", "Madrid", "40,25N, 003,43W", "+1", "European Union",
            "Sri Lanka", "Colombo", "06,55N, 079,52E", "+5.5", "none",
            "St Kitts and Nevis", "Basseterre", "16,00N, 061,43W", "-4", "none",
            "St Lucia", "Castries", "14,01N, 060,59W", "-4", "none",
            "St Vincent & The Grenadines", "Kingstown", "13,12N, 061,14W", "-4", "none",
            "Sudan", "Khartoum", "15,33N, 032,32E", "+3", "none",
            "Suriname", "Paramaribo", "5, 45 N, 55, 15 W, 2:00 p.m.", "-3", "none",
            "Swaziland", "Mbabane", "26,20S, 031,08E", "+2", "none",
            "Sweden", "Stockholm", "59,21N, 18,04E", "+1", "European Union",
            "Switzerland", "Bern", "46,57N, 007,26E", "+1", "European Union",
            "Syria", "Damascus", "33,30N, 036,19E", "+3", "none",
            "Taiwan", "Taipei", "25,50N, 121,32E", "+8", "none",
            "Tajikistan", "Dushanbe", "38,38N, 068,51E", "+5", "none",
            "Tanzania", "Dodoma", "06,10S, 035,40E", "+3", "none",
            "Thailand", "Bangkok", "13,44N, 100,30E", "+7", "none",
            "Togo", "Lomé", "06,10N, 001,21E", "0", "none",
            "Tonga", "Nuku'alofa", "21,09S, 175,14W", "+13", "none",
            "Trinidad and Tobago", "Port-of-Spain", "10,38N, 061,31W", "-4", "none",
            "Tunisia", "Tunis", "36,48N, 010,11E", "+1", "none",
            "Turkey", "Istanbul", "41,00N, 029,00E", "+2", "European Union",
            "Turkey", "Ankara", "39,55N, 032,50E", "+2", "European Union",
            "Turkmenistan", "Ashgabat", "37,58N, 058,24E", "+5", "none",
            "Turks and Caicos Islands", "Cockburn Harbour", "21,30N, 071,30W", "-4", "none",
            "Tuvalu", "Fongafale", "08,30S, 179,12E", "+12", "none",
            "Uganda", "Kampala", "00,19N, 032,35E", "+3", "none",
            "Ukraine", "Kiev", "50,25N, 030,30E", "+2", "European Union",
            "United Arab Emirates", "Abu Dhabi", "24,28N, 054,25E", "+4", "none",
            "United Kingdom", "London", "51,30N, 000,10W", "+0", "European Union",
            "United Kingdom", "Bristol", "51, 28 N, 2, 35 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Belfast, N. Ireland", "54, 37 N, 5, 56 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Birmingham", "52, 25 N, 1, 55 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Aberdeen, Scotland", "57, 9 N, 2, 9 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Edinburgh, Scotland", "55, 55 N, 3, 10 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Glasgow, Scotland", "55, 50 N, 4, 15 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Newcastle-on-Tyne", "54, 58 N, 1, 37 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Plymouth", "50, 25 N, 4, 5 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Manchester", "53, 30 N, 2, 15 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Leeds", "53, 45 N, 1, 30 W, 5:00 p.m.", "+0", "European Union",
            "United Kingdom", "Liverpool", "53, 25 N, 3, 0 W, 5:00 p.m.", "+0", "European Union",
            "United States", "New York, N.Y.", "40, 47, 73, 58, 12:00 noon", "-5", "Eastern Time",
            "United States", "Washington, D.C.", "38,55N, 077,00W", "-5", "Eastern Time",
            "United States", "Anchorage, Alaska", "61, 13, 149, 54, 8:00 a.m.", "-9", "Alaska Time",
            "United States", "Atlanta, Ga.", "33, 45, 84, 23, 12:00 noon", "-5", "Eastern Time",
            "United States", "Austin, Tex.", "30, 16, 97, 44, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Baltimore, Md.", "39, 18, 76, 38, 12:00 noon", "-5", "Eastern Time",
            "United States", "Boston, Mass.", "42, 21, 71, 5, 12:00 noon", "-5", "Eastern Time",
            "United States", "Charlotte, N.C.", "35, 14, 80, 50, 12:00 noon", "-5", "Eastern Time",
            "United States", "Chicago, Ill.", "41, 50, 87, 37, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Cleveland, Ohio", "41, 28, 81, 37, 12:00 noon", "-5", "Eastern Time",
            "United States", "Dallas, Tex.", "32, 46, 96, 46, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Denver, Colo.", "39, 45, 105, 0, 10:00 a.m.", "-7", "Mountain Time",
            "United States", "Detroit, Mich.", "42, 20, 83, 3, 12:00 noon", "-5", "Eastern Time",
            "United States", "El Paso, Tex.", "31, 46, 106, 29, 10:00 a.m.", "-7", "Mountain Time",
            "United States", "Fort Worth, Tex.", "32, 43, 97, 19, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Fresno, Calif.", "36, 44, 119, 48, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "Honolulu, Hawaii", "21, 18, 157, 50, 7:00 a.m.", "-10", "none",
            "United States", "Houston, Tex.", "29, 45, 95, 21, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Indianapolis, Ind.", "39, 46, 86, 10, 12:00 noon", "-5", "Eastern Time",
            "United States", "Jacksonville, Fla.", "30, 22, 81, 40, 12:00 noon", "-5", "Eastern Time",
            "United States", "Kansas City, Mo.", "39, 6, 94, 35, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Las Vegas, Nev.", "36, 10, 115, 12, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "Long Beach, Calif.", "33, 46, 118, 11, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "Los Angeles, Calif.", "34, 3, 118, 15, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "Louisville, Ky.", "38, 15, 85, 46, 12:00 noon", "-5", "Eastern Time",
            "United States", "Memphis, Tenn.", "35, 9, 90, 3, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Miami, Fla.", "25, 46, 80, 12, 12:00 noon", "-5", "Eastern Time",
            "United States", "Milwaukee, Wis.", "43, 2, 87, 55, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Minneapolis, Minn.", "44, 59, 93, 14, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Nashville, Tenn.", "36, 10, 86, 47, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "New Orleans, La.", "29, 57, 90, 4, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Oakland, Calif.", "37, 48, 122, 16, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "Oklahoma City, Okla.", "35, 26, 97, 28, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Omaha, Neb.", "41, 15, 95, 56, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Philadelphia, Pa.", "39, 57, 75, 10, 12:00 noon", "-5", "Eastern Time",
            "United States", "Phoenix, Ariz.", "33, 29, 112, 4, 10:00 a.m.", "-7", "none",
            "United States", "Portland, Ore.", "45, 31, 122, 41, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "St. Louis, Mo.", "38, 35, 90, 12, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Salt Lake City, Utah", "40, 46, 111, 54, 10:00 a.m.", "-7", "Mountain Time",
            "United States", "San Antonio, Tex.", "29, 23, 98, 33, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "San Diego, Calif.", "32, 42, 117, 10, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "San Francisco, Calif.", "37, 47, 122, 26, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "San Jose, Calif.", "37, 20, 121, 53, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "Seattle, Wash.", "47, 37, 122, 20, 9:00 a.m.", "-8", "Pacific Time",
            "United States", "Tulsa, Okla.", "36, 09, 95, 59, 11:00 a.m.", "-6", "N.A. Central Time",
            "United States", "Virginia Beach, Va.", "36, 50, 76, 05, 12:00 noon", "-5", "Eastern Time",
            "United States", "Wichita, Kan.", "37, 43, 97, 17, 11:00 a.m.", "-6", "N.A. Central Time",
            "Uruguay", "Montevideo", "34,53S, 056,11W", "-3", "none",
            "Uzbekistan", "Tashkent", "41,16N, 069,13E", "+5", "none",
            "Vanuatu", "Port Vila", "17,45S, 168,18E", "+11", "none",
            "Vatican City", "Vatican City", "41,54N, 012,27E", "+1", "European Union",
            "Venezuela", "Caracas", "10,35N, 066,56W", "-4.5", "none",
            "Vietnam", "Hanoi", "21,01N, 105,52E", "+7", "none",
            "Virgin Islands, British", "Road Town", "18,28N, 064,39W", "-4", "none",
            "Virgin Islands, U.S.", "Charlotte Amalie", "18,22N, 064,56W", "-4", "none",
            "Western Sahara", "Laàyoune", "27,10N, 013,11W", "0", "none",
            "Yemen", "San'a", "15,24N, 044,14E", "+3", "none",
            "Zambia", "Lusaka", "15,26S, 028,20E", "+2", "none",
            "Zimbabwe", "Harare", "17,50S, 031,03E", "+2", "none",
            "Australia", "Adelaide", "34, 55 S, 138, 36 E, 2:30 a.m.", "+9.5", "Australian Central Time",
            "New Zealand", "Auckland", "36, 52 S, 174, 45 E, 5:00 a.m.", "+12", "New Zealand Time",
            "Spain", "Barcelona", "41, 23 N, 2, 9 E, 6:00 p.m.", "+1", "European Union",
            "Brazil", "Belém", "1, 28 S, 48, 29 W, 2:00 p.m.", "-3", "none",
            "India", "Mumbai", "19, 0 N, 72, 48 E, 10:30 p.m.", "+5.5", "none",
            "France", "Bordeaux", "44, 50 N, 0, 31 W, 6:00 p.m.", "+1", "European Union",
            "Germany", "Bremen", "53, 5 N, 8, 49 E, 6:00 p.m.", "+1", "European Union",
            "Australia", "Brisbane", "27, 29 S, 153, 8 E, 3:00 a.m.", "+10", "none",
            "India", "Calcutta", "22, 34 N, 88, 24 E, 10:30 p.m.", "+5.5", "none",
            "China", "Canton", "23, 7 N, 113, 15 E, 1:00 a.m.", "+8", "none",
            "South Africa", "Cape Town", "33, 55 S, 18, 22 E, 7:00 p.m.", "+2", "none",
            "South Africa", "Pretoria", "25,45S, 028,12E", "+2", "none",
            "Mexico", "Chihuahua", "28, 37 N, 106, 5 W, 10:00 a.m.", "-7", "Mountain Time",
            "China", "Chongqing", "29, 46 N, 106, 34 E, 1:00 a.m.", "+8", "none",
            "Argentina", "Córdoba", "31, 28 S, 64, 10 W, 2:00 p.m.", "-3", "none",
            "Australia", "Darwin", "12, 28 S, 130, 51 E, 2:30 a.m.", "+9.5", "none",
            "South Africa", "Durban", "29, 53 S, 30, 53 E, 7:00 p.m.", "+2", "none",
            "Germany", "Frankfurt", "50, 7 N, 8, 41 E, 6:00 p.m.", "+1", "European Union",
            "Ecuador", "Guayaquil", "2, 10 S, 79, 56 W, 12:00 noon", "-5", "none",
            "Germany", "Hamburg", "53, 33 N, 10, 2 E, 6:00 p.m.", "+1", "European Union",
            "Norway", "Hammerfest", "70, 38 N, 23, 38 E, 6:00 p.m.", "+1", "European Union",
            "Chile", "Iquique", "20, 10 S, 70, 7 W, 1:00 p.m.", "-4", "Chile Time",
            "Russian Federation", "Irkutsk", "52, 30 N, 104, 20 E, 1:00 a.m.", "+9", "none",
            "South Africa", "Johannesburg", "26, 12 S, 28, 4 E, 7:00 p.m.", "+2", "none",
            "France", "Lyons", "45, 45 N, 4, 50 E, 6:00 p.m.", "+1", "European Union",
            "France", "Marseilles", "43, 20 N, 5, 20 E, 6:00 p.m.", "+1", "European Union",
            "Mexico", "Mazatlán", "23, 12 N, 106, 25 W, 10:00 a.m.", "-7", "Mountain Time",
            "Saudi Arabia", "Mecca", "21, 29 N, 39, 45 E, 8:00 p.m.", "+3", "none",
            "Australia", "Melbourne", "37, 47 S, 144, 58 E, 3:00 a.m.", "+10", "Australian Eastern Time",
            "Italy", "Milan", "45, 27 N, 9, 10 E, 6:00 p.m.", "+1", "European Union",
            "Germany", "Munich", "48, 8 N, 11, 35 E, 6:00 p.m.", "+1", "European Union",
            "Japan", "Nagasaki", "32, 48 N, 129, 57 E, 2:00 a.m.", "+9", "none",
            "Japan", "Nagoya", "35, 7 N, 136, 56 E, 2:00 a.m.", "+9", "none",
            "China", "Nanjing (Nanking)", "32, 3 N, 118, 53 E, 1:00 a.m.", "+8", "none",
            "Italy", "Naples", "40, 50 N, 14, 15 E, 6:00 p.m.", "+1", "European Union",
            "Ukraine", "Odessa", "46, 27 N, 30, 48 E, 7:00 p.m.", "+2", "European Union",
            "Japan", "Osaka", "34, 32 N, 135, 30 E, 2:00 a.m.", "+9", "none",
            "Australia", "Perth", "31, 57 S, 115, 52 E, 1:00 a.m.", "+8", "Australian Western Time",
            "Brazil", "Rio de Janeiro", "22, 57 S, 43, 12 W, 2:00 p.m.", "-3", "none",
            "Brazil", "Salvador", "12, 56 S, 38, 27 W, 2:00 p.m.", "-3", "none",
            "Russian Federation", "St. Petersburg", "59, 56 N, 30, 18 E, 8:00 p.m.", "+4", "none",
            "Brazil", "São Paulo", "23, 31 S, 46, 31 W, 2:00 p.m.", "-3", "none",
            "China", "Shanghai", "31, 10 N, 121, 28 E, 1:00 a.m.", "+8", "none",
            "Australia", "Sydney", "34, 0 S, 151, 0 E, 3:00 a.m.", "+10", "Australian Eastern Time",
            "Madagascar", "Tananarive", "18, 50 S, 47, 33 E, 8:00 p.m.", "+3", "none",
            "Italy", "Venice", "45, 26 N, 12, 20 E, 6:00 p.m.", "+1", "European Union",
            "Mexico", "Veracruz", "19, 10 N, 96, 10 W, 11:00 a.m.", "-6", "Mexican Central Time",
            "Russian Federation", "Vladivostok", "43, 10 N, 132, 0 E, 3:00 a.m.", "+11", "none"
        };

        /// <summary>
        /// Loads everything in an order the later steps depend on: rules before the city loop that
        /// looks them up, countries before the cities added to them, and pruning only after every
        /// city is in place. A row naming a country absent from maCountries throws
        /// KeyNotFoundException. A coordinate part that is not an integer throws FormatException.
        /// Either failure stops the constructor partway and leaves the static Countries partly
        /// filled.
        /// </summary>
        public World()
        {
            // Each rule is constructed and the reference dropped; the city loop later finds rules
            // by their name strings through DaylightSaving.FindByName. Every name in the fifth
            // column of maLocationData, such as "Alaska Time", must therefore be spelled exactly
            // as here. The trailing pair on this rule, -9 and -9, equals the offset Anchorage
            // carries in the table.
            new DaylightSaving("Alaska Time", 1, new ComplexDate(Months.Mar, Days.Sun, 2,null,2), new ComplexDate(Months.Nov, Days.Sun, 1, null,2), -9, -9);
            // Same dates as the Alaska rule; the trailing -8 matches Vancouver, Victoria, Los
            // Angeles, Seattle and the other cities tagged Pacific Time.
            new DaylightSaving("Pacific Time", 1, new ComplexDate(Months.Mar, Days.Sun, 2, null,2), new ComplexDate(Months.Nov, Days.Sun, 1, null,2), -8, -8);
            // The trailing -7 matches Denver, El Paso, Salt Lake City, Chihuahua and Mazatlán.
            // Phoenix shares the -7 offset but is listed with "none", so it gets no rule.
            new DaylightSaving("Mountain Time", 1, new ComplexDate(Months.Mar, Days.Sun, 2, null,2), new ComplexDate(Months.Nov, Days.Sun, 1, null,2), -7, -7);
            // The trailing -6 matches Chicago, Winnipeg and the other cities tagged N.A. Central
            // Time. Moose Jaw also has -6 but is listed with "none".
            new DaylightSaving("N.A. Central Time", 1, new ComplexDate(Months.Mar, Days.Sun, 2, null,2), new ComplexDate(Months.Nov, Days.Sun, 1, null,2), -6, -6);
            // Unlike its neighbours, this rule runs from April to October. Its end date puts null
            // in the third argument and 1 in the fourth, the same pattern the European Union rule
            // uses. Mexico City and Veracruz are the cities bound to it.
            new DaylightSaving("Mexican Central Time", 1, new ComplexDate(Months.Apr, Days.Sun, 1, null,2), new ComplexDate(Months.Oct, Days.Sun, null, 1,2), -6, -6);
            // The most widely used rule: Ottawa, Toronto, New York, Washington and many other
            // North American cities use it, and so do the Bahamas and Cuba.
            new DaylightSaving("Eastern Time", 1, new ComplexDate(Months.Mar, Days.Sun, 2, null,2), new ComplexDate(Months.Nov, Days.Sun, 1, null,2), -5, -5);
            // Southern-hemisphere rules have a start month later in the year than the end month:
            // the saving period crosses the new year.
            new DaylightSaving("Chile Time", 1, new ComplexDate(Months.Oct, Days.Sun, 2, null,4), new ComplexDate(Months.Mar, Days.Sun, 2, null,3), -4, -4);
            // Only Bermuda uses this rule; it has the same March-to-November dates as the North
            // American rules above.
            new DaylightSaving("Atlantic", 1, new ComplexDate(Months.Mar, Days.Sun, 2, null, 2), new ComplexDate(Months.Nov, Days.Sun, 1,null, 2),-4,-4);
            // Fractional offsets are written as float literals, -3.5f here, matching the "-3.5"
            // that St. John's carries in the table.
            new DaylightSaving("Newfoundland Time", 1, new ComplexDate(Months.Mar, Days.Sun, 2, null,2), new ComplexDate(Months.Nov, Days.Sun, 1,null, 2), -3.5f, -3.5f);

            // Daylight savings beginning and end time is normally at 02:00 on the appropriate day, but often city specific

            // European Union changes at 1:00 GMT (where GMT is the time in London), so I had to kluge it
            new DaylightSaving("European Union", 1, new ComplexDate(Months.Mar, Days.Sun, null, 1,1), new ComplexDate(Months.Oct, Days.Sun, null, 1,1), -1f, 2f);

            // The Australian and New Zealand rules cross the new year too, with the saving
            // period starting in September or October and ending in March or April.
            new DaylightSaving("Australian Western Time",1,  new ComplexDate(Months.Oct, Days.Sun, null, 1, 2), new ComplexDate(Months.Mar, Days.Sun, null, 1, 2), 8,8);
            // Adelaide is the only city bound to this rule. Darwin shares its +9.5 offset but is
            // listed with "none", so it gets no rule.
            new DaylightSaving("Australian Central Time", 1, new ComplexDate(Months.Oct, Days.Sun, 1, null, 2), new ComplexDate(Months.Apr, Days.Sun, null, 1, 2), 9.5f, 9.5f);
            // Canberra, Melbourne and Sydney use this rule. Brisbane has the same +10 offset but
            // is listed with "none".
            new DaylightSaving("Australian Eastern Time", 1, new ComplexDate(Months.Oct, Days.Sun, 1, null, 2), new ComplexDate(Months.Apr, Days.Sun, null, 1, 2), 10, 10);

            // Wellington and Auckland use this rule. Its trailing pair is 12 and 12.75f, whereas
            // most rules repeat one value.
            new DaylightSaving("New Zealand Time", 1, new ComplexDate(Months.Sep, Days.Sun, null, 1, 2), new ComplexDate(Months.Apr, Days.Sun, 1, null, 2), 12, 12.75f);

            // index walks the array two entries at a time and always points at a country name; i
            // only counts the pairs.
            int index = 0;
            // Runs Length / 2 times using integer division; e.g. 6 entries give three passes, with
            // index at 0, 2 and 4.
            for (int i = 0; i < (maCountries.Length / 2); i++)
            {
                // The name at index becomes both the dictionary key and the Country's first
                // argument, and the code at index + 1 its second. A name repeated in maCountries
                // would make the Add below throw ArgumentException.
                Country c = new Country(maCountries[index], maCountries[index + 1]);
                Countries.Add(maCountries[index], c);

                index += 2;
            }

            // Parsing scratch variables are declared once, outside the loop. Every branch below
            // assigns m, m2, isNorth and isWest, so the initial true values never reach a row and
            // nothing carries over from the previous record.
            string name, cityName, longitudeLatitude, utc, DST;
            string[] longLatSplit;
            int d, m;
            int d2, m2;
            float longitude, latitude;
            bool isNorth = true;
            bool isWest = true;
            // Rule found for the current row, or null when the row has none.
            DaylightSaving dst;
            // Steps one whole record at a time; i always points at the country-name field of the
            // current record.
            for (int i = 0; i < maLocationData.Length; i += 5)
            {
                name = maLocationData[i];
                cityName = maLocationData[i + 1];
                longitudeLatitude = maLocationData[i + 2];
                // Offset text may carry an explicit sign or none, e.g. "+4.5", "-3.5", "0" or
                // "+0"; all of them parse the same way further down.
                utc = maLocationData[i + 3];
                DST = maLocationData[i + 4];
                // Removing spaces first lets both layouts split the same way. "34,31N, 069,12E"
                // becomes "34,31N,069,12E" and splits into 34, 31N, 069 and 12E. "4, 18 S, 15, 17
                // E, 6:00 p.m." yields 4, 18S, 15, 17E plus a fifth part "6:00p.m." that is never
                // read.
                longitudeLatitude = longitudeLatitude.Replace(" ", "");
                longLatSplit = longitudeLatitude.Split(',');
                // First part: latitude degrees. Leading zeros such as "08" parse as 8; non-numeric
                // text throws FormatException.
                d = Convert.ToInt32(longLatSplit[0]);
                // Second part: latitude minutes with an optional hemisphere letter, stripped
                // before parsing. E.g. "31N" yields m = 31 and marks the row north.
                if (longLatSplit[1].Contains("N")) // North
                {
                    longLatSplit[1] = longLatSplit[1].Replace("N", "");
                    m = Convert.ToInt32(longLatSplit[1]);
                    isNorth = true;
                }
                else if (longLatSplit[1].Contains("S")) // South
                {
                    // E.g. "35S" for Kabul's counterpart rows in the south, such as Canberra's
                    // "35,18S", yields m = 18 after the first part gave 35, and flags the latitude
                    // for negation.
                    longLatSplit[1] = longLatSplit[1].Replace("S", "");
                    m = Convert.ToInt32(longLatSplit[1]);
                    isNorth = false;
                }
                else
                {
                    // No hemisphere letter means the letterless layout, e.g. Montreal's "45, 30,
                    // 73, 35, 12:00 noon", which gives d = 45 and m = 30. Such rows are taken as
                    // north, and every letterless row in the table is a Canadian or United States
                    // city.
                    m = Convert.ToInt32(longLatSplit[1]);
                    isNorth = true;
                }
                // Third part: longitude degrees, e.g. "069" parsed as 69.
                d2 = Convert.ToInt32(longLatSplit[2]);
                // Fourth part: longitude minutes with an optional E or W. "12E" yields m2 = 12 and
                // isWest = false.
                if (longLatSplit[3].Contains("W")) // West
                {
                    longLatSplit[3] = longLatSplit[3].Replace("W", "");
                    m2 = Convert.ToInt32(longLatSplit[3]);
                    isWest = true;
                }
                else if (longLatSplit[3].Contains("E")) // East
                {
                    longLatSplit[3] = longLatSplit[3].Replace("E", "");
                    m2 = Convert.ToInt32(longLatSplit[3]);
                    isWest = false;
                }
                else
                {
                    // Letterless rows are taken as west, which fits the North American cities that
                    // use that layout; Montreal gets d2 = 73 and m2 = 35 with isWest true.
                    m2 = Convert.ToInt32(longLatSplit[3]);
                    isWest = true;
                }

                // DegToDecimal receives unsigned degrees and minutes with zero as the third
                // argument; the hemisphere sign is applied only afterwards.
                latitude = Coordinates.DegToDecimal(d, m, 0);
                longitude = Coordinates.DegToDecimal(d2, m2, 0);
                // North latitude stays positive and south becomes negative.
                if (isNorth == false)
                {
                    latitude = -latitude;
                }
                // Longitude uses west as positive and east as negative. Kabul at "069,12E" ends up
                // negative and Washington at "077,00W" positive, and anything reading these
                // longitudes sees that convention.
                if (isWest == false)
                {
                    longitude = -longitude;
                }
                // Reset for each row, so a row marked "none" gets a null rule rather than the
                // previous row's rule.
                dst = null;
                // Compared against the exact lowercase text "none"; any other text, including an
                // empty field, is passed on as a rule name.
                if (DST != "none")
                {
                    // The fifth field is passed as written, so it must match a name created at the
                    // top of the constructor, e.g. "N.A. Central Time" with its periods.
                    dst = DaylightSaving.FindByName(DST);
                }
                // The indexer throws KeyNotFoundException when the name has no entry from
                // maCountries, so the two tables' spellings must agree.
                Country c = Countries[name];
                // The offset text is read with the invariant culture, so "+5.5" parses as 5.5 and
                // "+5.75" as 5.75 whatever decimal separator the machine's locale uses. Under a
                // comma-decimal culture the same text could be read differently. Rows for the same
                // country, such as the many United States cities, all go to the same Country
                // object.
                c.AddLocation(longitude, latitude, cityName, Convert.ToSingle(utc, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), dst);
            }

            // Drops countries that got no city, such as "Åland Islands", which has no row in
            // maLocationData, so lookups and drawing only see countries with at least one city.
            // Keys are gathered into a separate list first, because removing from a Dictionary
            // while enumerating its Keys throws InvalidOperationException.
            var emptyCountries = new List<string>();
            foreach (var key in Countries.Keys)
            {
                var country = Countries[key];
                if (country.Locations.Count == 0)
                {
                    emptyCountries.Add(key);
                }
            }
            // Removals happen only here, after the enumeration above has finished.
            foreach (var key in emptyCountries)
            {
                Countries.Remove(key);
            }
        }

        /// <summary>
        /// Scans the dictionary values and compares Name using ordinal, case-sensitive string
        /// equality. It returns the first match in enumeration order, or null when nothing matches.
        /// That includes countries pruned by the constructor and any call made before a World
        /// exists.
        /// </summary>
        static public Country FindCountryFromName(string name)
        {
            Country answer = null;
            foreach (var key in Countries.Keys)
            {
                var country = Countries[key];
                if (country.Name == name)
                {
                    answer = country;
                    break;                    
                }
            }
            return answer;
        }
        /// <summary>
        /// Same linear scan as FindCountryFromName, but on ISOCode. The comparison is exact, so the
        /// letter case of the argument matters. Null means no country in the current dictionary
        /// carries that code.
        /// </summary>
        static public Country FindCountryFromISOCode(string ISOCode)
        {
            Country answer = null;
            foreach (var key in Countries.Keys)
            {
                var country = Countries[key];
                if (country.ISOCode == ISOCode)
                {
                    answer = country;
                    break;
                }
            }
            return answer;
        }

        /// <summary>
        /// Returns a random entry from the current, already pruned set of countries. With an empty
        /// dictionary, as before any World is constructed, the array has no element and any index
        /// throws IndexOutOfRangeException.
        /// </summary>
        static public Country GetRandomCountry()
        {
            Country[] array = new Country[Countries.Count];
            // CopyTo fills the array in the dictionary's enumeration order; the array was sized
            // from Count, so it fits exactly.
            Countries.Values.CopyTo(array, 0);
            // The index comes from BliXNA.Rand called with Length - 1, the highest valid index.
            return array[BliXNA.Rand(array.Length-1)];
        }

        /// <summary>
        /// Clears PointerIsOver on every location of every country. Only a property on each
        /// location changes, not the dictionary, so enumerating Keys here raises no
        /// collection-modified error.
        /// </summary>
        static public void ResetAllCities()
        {
            foreach (var key in Countries.Keys)
            {
                var country = Countries[key];
                var cities = country.Locations;
                foreach (var city in cities)
                {
                    city.PointerIsOver = false;
                }
            }
        }


        /// <summary>
        /// Passes drawAll unchanged to DrawAllCities on each country, visiting countries in
        /// dictionary enumeration order. Countries removed by the constructor's pruning are never
        /// drawn.
        /// </summary>
        static public void DrawCountries(bool drawAll)
        {
            foreach (var key in Countries.Keys)
            {
                var country = Countries[key];
                country.DrawAllCities(drawAll);
            }
        }

    }
}
