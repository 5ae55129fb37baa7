using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

public class StartPageTests
{
	static readonly Uri BaseUrl = new Uri(Environment.GetEnvironmentVariable("TEST_BASE_URL") ?? "http://127.0.0.1:8081/");

	[Fact]
	public async Task StartPageListsTheTopLevelApplets()
	{
		using (var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }))
		{
			string page = await client.GetStringAsync(BaseUrl);
			Assert.Contains("Lookup Address Templates", page);
			Assert.Contains("Create Address Template", page);
		}
	}
}
