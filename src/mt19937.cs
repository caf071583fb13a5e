/// <summary>
/// 乱数生成(メルセンヌ・ツイスタ MT19937). 同じシードからは同じ列を返すので、対戦する両端末で結果が揃う.
/// バトル用. AI用はmt19937b
/// </summary>
public class mt19937
{
	private const int N = 624;
	private const int M = 397;

	/// <summary>
	/// sgenrand and irand share this one state, so every caller advances the same sequence.
	/// </summary>
	private static readonly mt19937 s_Instance = new mt19937();

	private readonly uint[] m_State = new uint[N];
	/// <summary>
	/// N + 1 marks an unseeded state, so the first Next seeds with the default. Seed sets N
	/// instead, so the next Next regenerates all words before its first output.
	/// </summary>
	private int m_Index = N + 1;

	/// <summary>
	/// シードを設定する
	/// </summary>
	public static void sgenrand(uint seed)
	{
		s_Instance.Seed(seed);
	}

	/// <summary>
	/// 0以上の乱数(31bit)を返す
	/// </summary>
	public static int irand()
	{
		return s_Instance.Next();
	}

	public void Seed(uint seed)
	{
		m_State[0] = seed;
		for (int i = 1; i < N; i++) {
			m_State[i] = 1812433253u * (m_State[i - 1] ^ (m_State[i - 1] >> 30)) + (uint)i;
		}
		m_Index = N;
	}

	public int Next()
	{
		if (m_Index >= N) {
			// シード未設定なら既定のシード
			if (m_Index == N + 1) {
				Seed(5489u);
			}
			for (int i = 0; i < N; i++) {
				// The top bit of this word joins the low 31 bits of the next one. The modulo wraps
				// the indexes to words already regenerated in this pass.
				uint y = (m_State[i] & 0x80000000u) | (m_State[(i + 1) % N] & 0x7fffffffu);
				m_State[i] = m_State[(i + M) % N] ^ (y >> 1) ^ ((y & 1u) != 0 ? 0x9908b0dfu : 0u);
			}
			m_Index = 0;
		}
		uint x = m_State[m_Index++];
		x ^= x >> 11;
		x ^= (x << 7) & 0x9d2c5680u;
		x ^= (x << 15) & 0xefc60000u;
		x ^= x >> 18;
		// Dropping the low bit keeps the result between 0 and int.MaxValue.
		return (int)(x >> 1);
	}
}
