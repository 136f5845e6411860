/*
 * Maps each score from 0 to 10 to a member whose integer value equals the score and whose
 * Description holds the same digits. The names group 0 to 6 as not recommending, 7 and 8 as
 * undecided, and 9 and 10 as recommending.
 */
using System.ComponentModel;

namespace EvmeFen.QuickenNPS.Model
{
    enum NpsRatings
    {
        [Description("0")]
        NotRecommending0 = 0,

        [Description("1")]
        NotRecommending1,

        [Description("2")]
        NotRecommending2,

        [Description("3")]
        NotRecommending3,

        [Description("4")]
        NotRecommending4,

        [Description("5")]
        NotRecommending5,

        [Description("6")]
        NotRecommending6,

        [Description("7")]
        Undecided7,

        [Description("8")]
        Undecided8,

        [Description("9")]
        Recommending9,

        [Description("10")]
        Recommending10
    }
}
