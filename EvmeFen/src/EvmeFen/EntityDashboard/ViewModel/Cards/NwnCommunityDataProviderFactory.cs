namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// Factory for the Net Worth Distribution card's community data provider.
    /// Returns the server-backed provider, which starts out with the baked-in test data.
    /// </summary>
    public static class NwnCommunityDataProviderFactory
    {
        public static INwnCommunityDataProvider Create()
        {
            // Each call returns a fresh provider. Server data set on one instance is not visible
            // to another.
            return new NwnServerCommunityDataProvider();
        }
    }

    /// <summary>
    /// Server-backed provider: seeded with baked-in test data; TryRetrieveCommunityData
    /// returns false until server data has been set.
    /// </summary>
    internal sealed class NwnServerCommunityDataProvider : INwnCommunityDataProvider
    {
        private int[,] _data;
        private bool   _hasServerData;

        public NwnServerCommunityDataProvider()
        {
            // The provider starts with the sample counts so the card has something to draw.
            // _hasServerData stays false, so pollers still treat these counts as not
            // server-sourced.
            _data          = new NwnTestCommunityDataProvider().GetData();
            _hasServerData = false;
        }

        /// <summary>Returns true only after SetData or SetPendingFetch has been called.</summary>
        public bool TryRetrieveCommunityData()
        {
            return _hasServerData;
        }

        public int[,] GetData()
        {
            return _data;
        }

        /// <summary>
        /// Called when a community-data response arrives from the server.
        /// Marks the data as server-sourced so TryRetrieveCommunityData returns true on next poll.
        /// </summary>
        public void SetData(int[,] data)
        {
            // The array is stored by reference and handed out as-is by GetData. Its dimensions are
            // not checked against the bucket counts.
            _data          = data;
            _hasServerData = true;
        }

        /// <summary>
        /// Switches the card from the baked-in test data to an all-zero histogram until the
        /// corresponding <see cref="SetData"/> arrives. Cleared via <see cref="Reset"/>.
        /// </summary>
        public void SetPendingFetch()
        {
            // The flag is set to true even though no counts exist yet. A poll therefore sees an
            // all-zero histogram rather than the sample data while the fetch is outstanding.
            _data = new int[NwnCommunityBuckets.WealthBucketCount, NwnCommunityBuckets.AgeBucketCount];
            _hasServerData = true;
        }

        /// <summary>Resets to test data and marks as not yet server-sourced (e.g., on sign-out).</summary>
        public void Reset()
        {
            // A new copy of the seed table is built each time, so edits a caller made to a
            // previously returned array do not carry over.
            _data          = new NwnTestCommunityDataProvider().GetData();
            _hasServerData = false;
        }
    }

    /// <summary>
    /// Baked-in test dataset used to seed the card's community layer.
    /// 12 rows x 20 columns: r = wealth bucket (index 0 = highest/$320M+ at top),
    /// c = age bucket; stored row-major as raw[r * 20 + c].
    /// </summary>
    internal sealed class NwnTestCommunityDataProvider : INwnCommunityDataProvider
    {
        public bool TryRetrieveCommunityData()
        {
            // This provider never claims server data. Its GetData always returns sample counts.
            return false;
        }

        public int[,] GetData()
        {
            // A new array is returned on every call, so callers may modify it without changing
            // s_raw.
            var result = new int[NwnCommunityBuckets.WealthBucketCount,
                                 NwnCommunityBuckets.AgeBucketCount];
            for (int r = 0; r < NwnCommunityBuckets.WealthBucketCount; r++)
                for (int c = 0; c < NwnCommunityBuckets.AgeBucketCount; c++)
                    result[r, c] = s_raw[r * NwnCommunityBuckets.AgeBucketCount + c];
            return result;
        }

        /// <summary>
        /// The table must hold exactly 12 x 20 = 240 values. With fewer, GetData throws
        /// IndexOutOfRangeException, and any extras are ignored.
        /// </summary>
        private static readonly int[] s_raw = new int[]
        {
            0,0,0,0,0,0,2,4,5,8,10,12,15,12,10,8,5,3,2,1,
            0,0,0,0,0,0,4,8,15,20,25,30,35,30,25,20,12,8,4,2,
            0,0,0,0,0,0,8,15,30,45,55,70,75,70,60,45,28,18,9,4,
            0,0,0,0,0,0,15,30,60,90,110,140,150,140,120,90,55,38,18,7,
            0,0,0,0,0,1,25,60,120,180,220,300,320,290,250,200,130,90,45,18,
            0,0,0,0,1,3,50,100,250,400,500,1400,1300,1180,1000,800,320,220,110,40,
            0,0,0,1,3,10,80,180,750,1100,1250,1200,1100,990,840,660,550,370,185,65,
            0,0,1,3,10,40,250,450,650,900,1000,800,750,680,580,450,430,290,145,50,
            1,1,5,15,60,120,220,400,400,530,580,380,340,310,260,200,200,130,65,25,
            3,5,15,35,70,130,100,170,150,170,180,120,110,90,80,60,60,40,20,8,
            4,9,12,30,40,70,40,65,55,45,50,35,30,25,20,15,15,10,5,2,
            2,5,7,16,16,26,6,18,15,12,20,13,10,8,6,5,5,3,2,1
        };
    }
}
