<?xml version="1.0" encoding="utf-8"?>
<!-- Default skin: the channel title and description, then each item with its linked title,
     date and description. Reads RSS 2.0 (rss/channel/item) and RSS 1.0 (rdf:RDF/item). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:rdf="http://www.w3.org/1999/02/22-rdf-syntax-ns#"
    xmlns:rss="http://purl.org/rss/1.0/"
    xmlns:dc="http://purl.org/dc/elements/1.1/">
  <xsl:output method="html" encoding="utf-16" />

  <xsl:template match="/">
    <xsl:variable name="channel" select="rss/channel | rdf:RDF/rss:channel" />
    <html>
      <head><title><xsl:value-of select="$channel/title | $channel/rss:title" /></title></head>
      <body style="font-family: Verdana, sans-serif; font-size: 10pt">
        <h2>
          <a href="{$channel/link | $channel/rss:link}"><xsl:value-of select="$channel/title | $channel/rss:title" /></a>
        </h2>
        <p><xsl:value-of select="$channel/description | $channel/rss:description" disable-output-escaping="yes" /></p>
        <xsl:apply-templates select="rss/channel/item | rdf:RDF/rss:item" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="item | rss:item">
    <div style="margin-bottom: 1em">
      <b><a href="{link | rss:link}"><xsl:value-of select="title | rss:title" /></a></b>
      <div style="color: gray"><xsl:value-of select="pubDate | dc:date" /></div>
      <div><xsl:value-of select="description | rss:description" disable-output-escaping="yes" /></div>
    </div>
  </xsl:template>
</xsl:stylesheet>
