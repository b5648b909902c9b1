/*
 * Month and weekday enums valued from zero: Jan and Mon are 0.
 */
namespace WorldClockPC 
{
	public enum Months
	{
		Jan,
		Feb,
		Mar,
		Apr,
		May,
		June,
		July,
		Aug,
		Sep,
		Oct,
		Nov,
		Dec
	};

	public enum Days 
	{
		Mon,
		Tue,
		Wed,
		Thur,
		Fri,
		Sat,
		Sun
	}
}
