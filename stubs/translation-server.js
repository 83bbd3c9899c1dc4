// Stand-in for the machine-translation server (not a translator): answers LibreTranslate's
// POST /translate {q, source, target, format} with the text marked by its target language,
// "[fr] text"; in HTML only the text between tags is marked. Port: TRANSLATION_PORT (5101).
const http = require('http');

const mark = (q, target, format) => format === 'html'
  ? q.split(/(<[^>]*>)/).map(s => s.startsWith('<') || !s.trim() ? s : `[${target}] ${s}`).join('')
  : `[${target}] ${q}`;

http.createServer((req, res) => {
  let body = '';
  req.on('data', c => body += c);
  req.on('end', () => {
    let input;
    try { input = JSON.parse(body); } catch { input = null; }
    if (req.method !== 'POST' || req.url !== '/translate' || !input || typeof input.q !== 'string' || !input.target) {
      res.writeHead(400, { 'Content-Type': 'application/json' });
      return res.end(JSON.stringify({ error: 'POST /translate with q and target' }));
    }
    res.writeHead(200, { 'Content-Type': 'application/json' });
    res.end(JSON.stringify({ translatedText: mark(input.q, input.target, input.format) }));
  });
}).listen(Number(process.env.TRANSLATION_PORT || 5101), '127.0.0.1');
