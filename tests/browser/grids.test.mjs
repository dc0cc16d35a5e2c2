// Browser tests of the client scripts under src/Images/_DataGrid/, in Debian's chromium, against
// the example site and the test pages started through example/run.sh.
import { test, before, after, beforeEach, afterEach } from "node:test";
import assert from "node:assert/strict";
import { spawn } from "node:child_process";
import { cpSync, mkdtempSync, readdirSync, rmSync } from "node:fs";
import { createServer } from "node:net";
import { tmpdir } from "node:os";
import { dirname, join } from "node:path";
import { fileURLToPath } from "node:url";
import { chromium } from "playwright-core";

const root = join(dirname(fileURLToPath(import.meta.url)), "..", "..");
let host, site, browser, page, errors, baseUrl;

function freePort() {
	return new Promise((resolve) => {
		const server = createServer().listen(0, "127.0.0.1", () => {
			const port = server.address().port;
			server.close(() => resolve(port));
		});
	});
}

before(async () => {
	site = mkdtempSync(join(tmpdir(), "dgsite"));
	for (const dir of ["example", join("tests", "pages")]) {
		for (const file of readdirSync(join(root, dir))) {
			if (file !== "bin") cpSync(join(root, dir, file), join(site, file));
		}
	}
	const port = await freePort();
	baseUrl = `http://127.0.0.1:${port}/`;
	host = spawn("bash", [join(root, "example", "run.sh")], {
		env: { ...process.env, PORT: String(port), FCGI_PORT: String(await freePort()), SITE: site },
		stdio: "ignore",
	});
	for (let i = 0; ; i++) {
		try {
			if ((await fetch(baseUrl + "Default.aspx")).ok) break;
		} catch {}
		if (i > 240) throw new Error("the example site did not start");
		await new Promise((resolve) => setTimeout(resolve, 1000));
	}
	browser = await chromium.launch({
		executablePath: "/usr/bin/chromium",
		args: ["--headless", "--no-sandbox", "--disable-gpu", "--no-first-run", "--disable-background-networking",
			"--disable-component-update", "--disable-sync"],
	});
});

after(async () => {
	await browser?.close();
	// SIGTERM lets run.sh stop nginx and the FastCGI server.
	if (host) {
		const exited = new Promise((resolve) => host.on("exit", resolve));
		host.kill("SIGTERM");
		await exited;
	}
	rmSync(site, { recursive: true, force: true });
});

beforeEach(async () => {
	page = await browser.newPage();
	errors = [];
	page.on("pageerror", (error) => errors.push(error.message));
});

afterEach(async () => {
	await page.close();
	assert.deepEqual(errors, []);
});

async function open(path) {
	await page.goto(baseUrl + path);
}

// A click that posts the page back; resolves when the answer has loaded.
async function postBack(click) {
	await Promise.all([page.waitForNavigation(), click()]);
}

function result() {
	return page.locator("#result").innerText();
}

test("a toolbar button reaches ButtonClick", async () => {
	await open("Default.aspx");
	await postBack(() => page.click("button:has-text('新增')"));
	assert.match(await result(), /List ButtonClick: 新增/);
});

test("the next-page icon and a pick from the page menu reach PageChange", async () => {
	await open("Default.aspx");
	await postBack(() => page.click("img[title='下页']"));
	assert.match(await result(), /PageChange: 2/);
	await page.click("input[readonly][value='2']");
	await postBack(() => page.selectOption("#page1_PageMenu", "4"));
	assert.match(await result(), /PageChange: 4/);
	assert.equal(await page.locator("input[readonly]").getAttribute("value"), "4");
});

test("an edited Editor cell comes back as Value", async () => {
	await open("Default.aspx");
	await page.click("#editor1_TBody td:has-text('A02')");
	await page.fill("#editor1_TBody input", "B&09");
	await page.keyboard.press("Enter");
	assert.equal(await page.locator("#editor1_TBody tr").first().locator("td").nth(1).innerText(), "B&09");
	assert.equal(await page.inputValue("input[name=_editor1IsChange]"), "true");
	await postBack(() => page.click("button:has-text('新增')"));
	assert.match(await result(), /Editor Value: <root><record><ID>1<\/ID><Code Sort="Code">B&amp;09<\/Code>/);
});

test("FieldEditor edits, a filled blank row and a deleted row come back in Data, Insert and Delete", async () => {
	await open("Default.aspx");
	await page.click("#fields1_TBody td:has-text('Code')");
	await page.fill("#fields1_TBody input", "Code2");
	await page.keyboard.press("Enter");
	await page.locator("#fields1_TBody tr").nth(2).locator("td").nth(1).click();
	await page.fill("#fields1_TBody input", "Memo");
	await page.keyboard.press("Enter");
	await page.locator("#fields1_TBody tr").nth(2).locator("td").nth(2).click();
	await page.selectOption("#fields1_TBody select", "numeric");
	// The number column lies under the locked-column pane; the click lands on its copy there.
	await page.locator("#fields1_Left tbody tr").nth(1).locator("td").first().click();
	await page.keyboard.press("Delete");
	await postBack(() => page.click("td:has-text('保存')"));
	const text = await result();
	assert.match(text, /FieldEditor ButtonClick: 保存/);
	assert.match(text, /FieldEditor Data: &lt;root&gt;&lt;record&gt;&lt;FieldID&gt;Code&lt;\/FieldID&gt;&lt;FieldName&gt;Code2&lt;\/FieldName&gt;.*&lt;\/record&gt;&lt;\/root&gt;/);
	assert.doesNotMatch(text, /FieldEditor Data: .*Price/);
	assert.match(text, /FieldEditor Insert: &lt;root&gt;&lt;record&gt;&lt;FieldName&gt;Memo&lt;\/FieldName&gt;&lt;FieldType&gt;numeric&lt;\/FieldType&gt;&lt;FieldLen\/&gt;&lt;FieldDec\/&gt;&lt;\/record&gt;&lt;\/root&gt;/);
	assert.match(text, /FieldEditor Delete: Price\n/);
});

test("a ListTree toggle hides and shows the child rows", async () => {
	await open("Default.aspx");
	const rows = page.locator("#tree1_TBody tr");
	await page.click("#tree1_TBody img[src$='openBar.gif']");
	assert.deepEqual(await Promise.all([0, 1, 2, 3].map((i) => rows.nth(i).isVisible())), [true, false, false, true]);
	await page.click("#tree1_TBody img[src$='openBar.gif']");
	assert.deepEqual(await Promise.all([0, 1, 2, 3].map((i) => rows.nth(i).isVisible())), [true, true, true, true]);
});

test("the header pane holds the header and follows a horizontal scroll", async () => {
	await open("Default.aspx");
	assert.match(await page.locator("#input1_Top").innerText(), /编号/);
	const head = await page.locator("#input1_THead").boundingBox();
	assert.equal((await page.locator("#input1_Top").boundingBox()).height, head.height);
	await page.locator("#input1").evaluate((div) => { div.scrollLeft = 60; });
	await page.waitForFunction(() => document.getElementById("input1_Top").scrollLeft == 60);
});

test("a List with RecordCount 0 shows its no-data text", async () => {
	await open("Grid.aspx?count=0");
	assert.match(await page.locator("#list1_TBody").innerText(), /找不到你所需要的数据/);
});

test("select-all checks the enabled boxes, and the checked values come back in Value", async () => {
	await open("Default.aspx");
	const boxes = page.locator("input[name=_list1Identify]");
	const checked = () => Promise.all([0, 1, 2].map((i) => boxes.nth(i).isChecked()));
	await page.click("#list1_Top img[src$='choose.gif']");
	assert.deepEqual(await checked(), [true, false, true]);
	await page.click("#list1_Top img[src$='choose.gif']");
	assert.deepEqual(await checked(), [false, false, false]);
	await page.click("#list1_Top img[src$='choose.gif']");
	await boxes.nth(0).uncheck();
	assert.deepEqual(await checked(), [false, false, true]);
	await postBack(() => page.click("button:has-text('新增')"));
	assert.match(await result(), /List Value: 3\n/);
});
